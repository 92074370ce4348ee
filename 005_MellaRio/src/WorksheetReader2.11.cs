/*
 * Reads one drawing-shape node and one chart node into a worksheet's shape collections. ReadShape
 * copies the current node into a MemoryStream, scans that copy to decide whether it is a text box,
 * a preset geometry shape or a generic shape, and collects the id, name, geometry and shadow
 * values along the way. It then rewinds the copy and gives the whole node to TextBoxSerializer.psz
 * for the text box and preset kinds. ReadChartShape rewinds a stream that is passed in and scans
 * it for the chart's name, id and alternative text. It then adds a chart and lets
 * ReadChartRelations fill it while the worksheet's data holder is attached.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using System.IO;
using MellaRio;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using System.Collections.Generic;
internal partial class WorksheetReader2
{
    /// <summary>
    /// A_4 is overwritten with a new stream holding a copy of the current node, so the caller gets
    /// that stream back; the returned shape has already been added to A_1.
    /// </summary>
    private XlsShape ReadShape(XmlReader A_0, XlsWorksheetBase A_1, string A_2, List<string> A_3, 
      ref MemoryStream A_4)
    {
        string shapeName = null;
        int shapeIdValue = 0;
        string geometryName = null;
        // Scratch target shared by every int.TryParse below; only its value right after a
        // successful parse is used.
        int attributeValue = 0;
        ITextBoxLinkShape textBox = null;
        IPrstGeomShape prstGeomShape = null;
        ExcelShapeType shapeType = ExcelShapeType.Unknown;
        // Rect is only a placeholder; geometryType is used only when shapeType became
        // PrstGomShape, which needs a successful Enum.Parse.
        PrstGeomShapeType geometryType = PrstGeomShapeType.Rect;
        XlsShape shape = null;
        int? shapeId = null;
        int transparency = 0;
        int blur = 0;
        int distance = 0;
        int angle = 0;
        int size = 0;
        string colorName = null;
        string colorValue = null;
        string formula = null;
        // False while the loop scans the non-visual part; set once the properties element is met,
        // and set back to false when the geometry name cannot be parsed.
        bool readingProperties = false;
        ((XmlTextReader)A_0).WhitespaceHandling = WhitespaceHandling.All;
        A_4 = CaptureNodeToStream(A_0);
        ((XmlTextReader)A_0).WhitespaceHandling = WhitespaceHandling.Significant;
        // The stream is rewound before it is wrapped so the new reader starts at the copied node;
        // from here A_0 reads the copy, not the caller's reader.
        A_4.Position = 0L;
        A_0 = UtilityMethods.CreateXmlTextReader(A_4);
        WorksheetDataHolder dataHolder = A_1.DataHolder;
        RelationsCollection relations = dataHolder.uyc();
        ChartContext chartContext = dataHolder.uxu();
        if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 15)))
        {
            formula = A_0.Value;
        }
        // Ends when the copy is used up, or earlier when the text box flag breaks out.
        while (A_0.NodeType != XmlNodeType.None)
        {
            A_0.Read();
            if (A_0.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (!readingProperties)
            {
                if (A_0.LocalName == RecordTableEnumerator.b("", 16))
                {
                    // Breaking out at once means no geometry or shadow values are gathered for
                    // text boxes.
                    if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 28)) && XmlConvert.ToBoolean(A_0.Value))
                    {
                        shapeType = ExcelShapeType.TextBox;
                        break;
                    }
                    continue;
                }
                // Id and name are read only when asng is set; an id that does not parse leaves
                // shapeId null, so no ShapeId is assigned later.
                if (asng && A_0.LocalName == "cNvPr" && A_0.MoveToAttribute(RecordTableEnumerator.b("", 19)))
                {
                    if (int.TryParse(A_0.Value, out shapeIdValue))
                    {
                        shapeId = shapeIdValue;
                    }
                    if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                    {
                        shapeName = A_0.Value;
                    }
                    continue;
                }
                if (A_0.LocalName == RecordTableEnumerator.b("", 18))
                {
                    readingProperties = true;
                }
                continue;
            }
            if (A_0.LocalName == "prstGeom" && A_0.MoveToAttribute(RecordTableEnumerator.b("", 22)))
            {
                // Only the first character is uppercased so the value matches the enum member's
                // spelling, e.g. "roundRect" becomes "RoundRect"; the parse is case-sensitive.
                string geometryValue = A_0.Value;
                char[] charArray = geometryValue.ToCharArray();
                charArray[0] = char.ToUpper(charArray[0]);
                geometryName = new string(charArray);
                try
                {
                    geometryType = (PrstGeomShapeType)Enum.Parse(typeof(PrstGeomShapeType), geometryName, false);
                    shapeType = ExcelShapeType.PrstGomShape;
                }
                catch
                {
                    // An unknown geometry makes the shape generic and resets the flag, so the scan
                    // goes back to looking for the properties element.
                    shapeType = ExcelShapeType.Unknown;
                    readingProperties = false;
                    continue;
                }
            }
            // The shadow data is read as a fixed nested chain with successive Read calls; any
            // element out of place drops back to the outer loop.
            if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 25))
            {
                continue;
            }
            A_0.Read();
            if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 29))
            {
                continue;
            }
            if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 23)) && int.TryParse(A_0.Value, out attributeValue))
            {
                // Integer division truncates: 38100 / 12700 = 3, and anything below 12700 gives 0,
                // which later leaves the shadow's own blur untouched.
                blur = attributeValue / 12700;
            }
            if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 24)) && int.TryParse(A_0.Value, out attributeValue))
            {
                distance = attributeValue / 12700;
            }
            if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 30)) && int.TryParse(A_0.Value, out attributeValue))
            {
                // For example, 2700000 / 60000 = 45.
                angle = attributeValue / 60000;
            }
            if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 31)) && int.TryParse(A_0.Value, out attributeValue))
            {
                // For example, 102000 / 1000 = 102.
                size = attributeValue / 1000;
            }
            A_0.MoveToAttribute(RecordTableEnumerator.b("", 20));
            A_0.MoveToAttribute(RecordTableEnumerator.b("", 27));
            A_0.MoveToAttribute(RecordTableEnumerator.b("", 26));
            A_0.Read();
            // First color form: its attribute is kept as colorName, and an optional child element
            // can set the transparency.
            if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 16))
            {
                if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 16)))
                {
                    colorName = A_0.Value;
                }
                A_0.Read();
                if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 16)
                    && A_0.MoveToAttribute(RecordTableEnumerator.b("", 16)) && int.TryParse(A_0.Value, out attributeValue))
                {
                    // For example, an attribute value of 40000 gives 100 - 40 = 60.
                    transparency = 100 - attributeValue / 1000;
                }
            }
            // Second color form, kept as colorValue; this check also runs after the first form has
            // moved the reader forward.
            if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 16))
            {
                continue;
            }
            if (A_0.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            {
                colorValue = A_0.Value;
            }
            A_0.Read();
            if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == RecordTableEnumerator.b("", 16)
                && A_0.MoveToAttribute(RecordTableEnumerator.b("", 16)) && int.TryParse(A_0.Value, out attributeValue))
            {
                transparency = 100 - attributeValue / 1000;
            }
        }
        // The stream is rewound again so the serializer reads the node from its start, however far
        // the scan went.
        A_4.Position = 0L;
        A_0 = UtilityMethods.CreateXmlTextReader(A_4);
        // A ChartSeriesOwner sheet only takes text boxes; any other kind found there falls back to
        // a generic shape.
        if (A_1 is ChartSeriesOwner && shapeType != ExcelShapeType.TextBox)
        {
            shapeType = ExcelShapeType.Unknown;
        }
        if (shapeType == ExcelShapeType.TextBox)
        {
            textBox = A_1.Shapes.AddTextBox();
            if (formula != null && formula.Length > 0)
            {
                textBox.FormulaLink = string.Format(RecordTableEnumerator.b("", 17), formula);
            }
            shape = (XlsShape)textBox;
            // psz reads the text content from the rewound copy, using the same relations, chart
            // context and list as the preset branch.
            TextBoxSerializer.psz((ITextBox)textBox, A_0, relations, A_2, A_3, chartContext, this);
            if (shapeId.HasValue)
            {
                shape.ShapeId = shapeId.Value;
            }
            return shape;
        }
        if (shapeType == ExcelShapeType.PrstGomShape)
        {
            prstGeomShape = A_1.Shapes.AddPrstGeomShape(geometryType);
            shape = (XlsShape)prstGeomShape;
            if (formula != null && formula.Length > 0)
            {
                // Only in the preset branch is a leading one-character prefix removed from the
                // formula before it is formatted.
                if (formula.StartsWith(RecordTableEnumerator.b("", 16)))
                {
                    formula = formula.Substring(1, formula.Length - 1);
                }
                prstGeomShape.FormulaLink = string.Format(RecordTableEnumerator.b("", 17), formula);
            }
            TextBoxSerializer.psz((ITextBox)prstGeomShape, A_0, relations, A_2, A_3, chartContext, this);
            if (shapeId.HasValue)
            {
                shape.ShapeId = shapeId.Value;
            }
            // Shadow settings are applied only if a color was found. Zero values for blur,
            // distance, angle or size are skipped, but transparency is always set, to 0 when no
            // alpha child was read.
            if (colorName != null || colorValue != null)
            {
                if (blur != 0)
                {
                    prstGeomShape.Shadow.Blur = blur;
                }
                if (distance != 0)
                {
                    prstGeomShape.Shadow.Distance = distance;
                }
                if (angle != 0)
                {
                    prstGeomShape.Shadow.Angle = angle;
                }
                if (size != 0)
                {
                    prstGeomShape.Shadow.Size = size;
                }
                prstGeomShape.Shadow.Transparency = transparency;
                // colorValue wins over colorName; it is given a prefix and parsed with
                // ColorTranslator.FromHtml, while a name goes through Color.FromName.
                if (colorValue != null)
                {
                    prstGeomShape.Shadow.Color = ColorTranslator.FromHtml(RecordTableEnumerator.b("", 16) + colorValue);
                }
                else
                {
                    prstGeomShape.Shadow.Color = Color.FromName(colorName);
                }
                prstGeomShape.Shadow.HasCustomStyle = true;
            }
            return shape;
        }
        // Fallback: the generic shape is not passed to psz, so only its id and name are kept.
        // shapeName is applied only here.
        shape = new XlsShape((IWorkbookApplication)A_1.AppImplementation, A_1.InnerShapes);
        if (shapeId.HasValue)
        {
            shape.ShapeId = shapeId.Value;
        }
        if (shapeName != null)
        {
            shape.Name = shapeName;
        }
        A_1.InnerShapes.AddShape(shape);
        return shape;
    }

    //chart
    private XlsShape ReadChartShape(MemoryStream A_0, XlsWorksheetBase A_1, string A_2)
    {
        XmlReader reader = null;
        string name = null;
        string shapeId = null;
        string alternativeText = null;
        string alternativeTextTitle = null;
        XlsChartShape chartShape = null;
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        A_0.Position = 0L;
        reader = UtilityMethods.CreateXmlTextReader(A_0);
        reader.Read();
        name = null;
        shapeId = RecordTableEnumerator.b("", 7);
        alternativeText = null;
        alternativeTextTitle = null;
        // Stops at the chart reference element or at the end; id, alternative text and title are
        // read only from an element that also carries the name attribute.
        while (reader.LocalName != RecordTableEnumerator.b("", 6) && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 7) && reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
            {
                name = reader.Value;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                {
                    shapeId = reader.Value;
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
                {
                    alternativeText = reader.Value;
                }
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
                {
                    alternativeTextTitle = reader.Value;
                }
            }
            reader.Read();
        }

        // A chart is created only when the reference element was reached; otherwise null is
        // returned and nothing is added to A_1.
        if (reader.LocalName == RecordTableEnumerator.b("", 6))
        {
            chartShape = (XlsChartShape)(A_1.Charts as XlsWorksheetChartsCollection).Add();
            XlsChart chart = chartShape.ChartObject;
            WorksheetDataHolder dataHolder = A_1.DataHolder;
            ChartContext chartContext = dataHolder.uxu();
            RelationsCollection relations = dataHolder.uyc();
            // The data holder is attached only while ReadChartRelations runs and is detached right
            // after, so these three steps must stay in this order.
            chart.DataHolder = dataHolder;
            ReadChartRelations(reader, chart, relations, chartContext, A_2);
            ((XlsWorksheetBase)chart).DataHolder = null;
            if (name != null)
            {
                chartShape.Name = name;
            }
            if (alternativeText != null)
            {
                chartShape.AlternativeText = alternativeText;
            }
            if (alternativeTextTitle != null)
            {
                chartShape.AlternativeTextTitle = alternativeTextTitle;
            }
        }
        if (chartShape != null)
        {
            // int.Parse throws FormatException if the id read from the node is not numeric.
            chartShape.ShapeId = int.Parse(shapeId);
        }
        return chartShape;
    }
}
