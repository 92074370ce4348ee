/*
 * Reads one drawing shape from worksheet XML and turns it into a shape object on the sheet.
 * ReadShape copies the current node into a memory stream and scans a reader over that copy to
 * decide between a text box, a preset-geometry shape and a generic shape, collecting shadow
 * settings as it goes. It then rewinds the copy and hands a fresh reader to ShapeXmlHelper.pis for
 * the detailed parse. ReadChartShape rereads such a captured stream, gathers naming attributes
 * from cNvPr, and once it reaches the chart element adds a chart and delegates to ParseChartPart.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects an XmlTextReader positioned on the shape element; the captured copy is handed back
	/// through stream so the caller can read the same XML again.
	/// </summary>
	XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> items, ref MemoryStream stream)
	{
		(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
		stream = CaptureNodeToStream(reader);
		(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
		stream.Position = 0L;
		// Scanning a separate reader over the copy leaves the caller's reader untouched, apart
		// from the capture itself.
		reader = UtilityMethods.bva(stream);
		// The type stays Unknown, which leads to a generic shape, unless a true txBox flag or a
		// parsable prstTxWarp value is found.
		ExcelShapeType shapeType = ExcelShapeType.Unknown;
		PrstGeomShapeType geomType = PrstGeomShapeType.Rect;
		XlsShape shape = null;
		int? shapeId = null;
		int transparency = 0;
		int blur = 0;
		int distance = 0;
		int angle = 0;
		int size = 0;
		string colorName = null;
		string colorHex = null;
		WorksheetDataHolder holder = sheet.DataHolder;
		RelationsCollection relations = holder.umr();
		ChartSeriesCollection charts = holder.umj();
		string formulaLink = null;
		string name = null;
		int value;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			formulaLink = reader.Value;
		}
		// Until the marker element is met, only txBox, id and that marker are examined; afterwards
		// the loop looks for the text warp and the shadow effect instead.
		bool inProperties = false;
		while (reader.NodeType != XmlNodeType.None)
		{
			reader.Read();
			if (!inProperties)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				if (reader.LocalName == "txBox")
				{
					// A text box ends the scan at once, so any shadow data after it is never read.
					if (reader.MoveToAttribute("val") && XmlConvert.ToBoolean(reader.Value))
					{
						shapeType = ExcelShapeType.TextBox;
						break;
					}
				}
				else if (alternateContentEnabled && reader.LocalName == "id" && reader.MoveToAttribute("val"))
				{
					if (int.TryParse(reader.Value, out value))
					{
						shapeId = value;
					}
					if (reader.MoveToAttribute("name"))
					{
						name = reader.Value;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18))
				{
					inProperties = true;
				}
				continue;
			}
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "prstTxWarp" && reader.MoveToAttribute("prst"))
			{
				String text = reader.Value;
				// Only the first letter is upper-cased to match the enum member names, for example
				// "abc" becomes "Abc"; parsing is case-sensitive.
				char[] chars = text.ToCharArray();
				chars[0] = Char.ToUpper(chars[0]);
				string shapeName = new String(chars);
				try
				{
					geomType = (PrstGeomShapeType) Enum.Parse(typeof(PrstGeomShapeType), shapeName, false);
					shapeType = ExcelShapeType.PrstGomShape;
				}
				catch
				{
					// An unknown preset falls back to Unknown and leaves properties mode, so later
					// elements pass through the first branch again.
					shapeType = ExcelShapeType.Unknown;
					inProperties = false;
					continue;
				}
			}
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 18))
			{
				continue;
			}
			// The shadow settings are read only when an offset element directly follows the marker
			// element.
			reader.Read();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "offset")
			{
				continue;
			}
			if (reader.MoveToAttribute("blurRad") && int.TryParse(reader.Value, out value))
			{
				// Lengths are in EMUs at 12700 per point, so a blurRad of 50800 gives 4; integer
				// division drops any remainder.
				blur = value / 12700;
			}
			if (reader.MoveToAttribute("dist") && int.TryParse(reader.Value, out value))
			{
				distance = value / 12700;
			}
			if (reader.MoveToAttribute("dir") && int.TryParse(reader.Value, out value))
			{
				// Angles are in 60000ths of a degree, so a dir of 2700000 gives 45.
				angle = value / 60000;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)) && int.TryParse(reader.Value, out value))
			{
				size = value / 1000;
			}
			reader.Read();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
				{
					colorName = reader.Value;
				}
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 18)
					&& reader.MoveToAttribute(RecordTableEnumerator.b("", 18)) && int.TryParse(reader.Value, out value))
				{
					// An alpha value of 40000 is 40 percent opacity, which gives a transparency of
					// 100 - 40 = 60.
					transparency = 100 - value / 1000;
				}
			}
			// The hex color is kept apart from the named color and wins over it when the shadow
			// color is set.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
				{
					colorHex = reader.Value;
				}
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 18)
					&& reader.MoveToAttribute(RecordTableEnumerator.b("", 18)) && int.TryParse(reader.Value, out value))
				{
					transparency = 100 - value / 1000;
				}
			}
		}
		// The copy is rewound again so pis parses the shape from its first node.
		stream.Position = 0L;
		reader = UtilityMethods.bva(stream);
		// On an ExtendedWorksheet, anything but a text box is built as a generic shape.
		if (sheet is ExtendedWorksheet && shapeType != ExcelShapeType.TextBox)
		{
			shapeType = ExcelShapeType.Unknown;
		}
		if (shapeType == ExcelShapeType.TextBox)
		{
			ITextBoxLinkShape textBox = sheet.Shapes.AddTextBox();
			if (formulaLink != null && formulaLink.Length > 0)
			{
				textBox.FormulaLink = string.Format(RecordTableEnumerator.b("", 18), formulaLink);
			}
			shape = (XlsShape) textBox;
			ShapeXmlHelper.pis((ITextBox) textBox, reader, relations, path, items, charts, this);
			if (shapeId.HasValue)
			{
				shape.ShapeId = shapeId.Value;
			}
			return shape;
		}
		if (shapeType == ExcelShapeType.PrstGomShape)
		{
			IPrstGeomShape geomShape = sheet.Shapes.AddPrstGeomShape(geomType);
			shape = (XlsShape) geomShape;
			if (formulaLink != null && formulaLink.Length > 0)
			{
				// A leading marker character is stripped before the link is formatted, which the
				// text box branch does not do.
				if (formulaLink.StartsWith(RecordTableEnumerator.b("", 18)))
				{
					formulaLink = formulaLink.Substring(1, formulaLink.Length - 1);
				}
				geomShape.FormulaLink = string.Format(RecordTableEnumerator.b("", 18), formulaLink);
			}
			ShapeXmlHelper.pis((ITextBox) geomShape, reader, relations, path, items, charts, this);
			if (shapeId.HasValue)
			{
				shape.ShapeId = shapeId.Value;
			}
			// Shadow values are applied only when a color was found; otherwise the collected blur,
			// distance and angle are dropped.
			if (colorName == null && colorHex == null)
			{
				return shape;
			}
			if (blur != 0)
			{
				geomShape.Shadow.Blur = blur;
			}
			if (distance != 0)
			{
				geomShape.Shadow.Distance = distance;
			}
			if (angle != 0)
			{
				geomShape.Shadow.Angle = angle;
			}
			if (size != 0)
			{
				geomShape.Shadow.Size = size;
			}
			// Once a color is present, transparency is always written, as 0 when no alpha was
			// read.
			geomShape.Shadow.Transparency = transparency;
			if (colorHex == null)
			{
				geomShape.Shadow.Color = Color.FromName(colorName);
			}
			else
			{
				geomShape.Shadow.Color = ColorTranslator.FromHtml(RecordTableEnumerator.b("", 18) + colorHex);
			}
			geomShape.Shadow.HasCustomStyle = true;
			return shape;
		}
		// The fallback shape gets no detailed parse and carries only the id and name collected
		// during the scan.
		shape = new XlsShape((AppContext) sheet.AppImplementation, sheet.InnerShapes);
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

	/// <summary>
	/// Reads from a stream captured earlier, from its start; the same lookups on sheet.DataHolder
	/// supply relations and series.
	/// </summary>
	XlsShape ReadChartShape(MemoryStream stream, XlsWorksheetBase sheet, string path)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		stream.Position = 0L;
		XmlReader reader = UtilityMethods.bva(stream);
		reader.Read();
		string name = null;
		string relid = RecordTableEnumerator.b("", 17);
		string alternativeText = null;
		string alternativeTextTitle = null;
		while (reader.LocalName != RecordTableEnumerator.b("", 17) && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == "cNvPr" && reader.MoveToAttribute("name"))
			{
				name = reader.Value;
				// The id, description and title are read only from a cNvPr element that has a name
				// attribute.
				if (reader.MoveToAttribute("id"))
				{
					relid = reader.Value;
				}
				if (reader.MoveToAttribute("descr"))
				{
					alternativeText = reader.Value;
				}
				if (reader.MoveToAttribute("title"))
				{
					alternativeTextTitle = reader.Value;
				}
			}
			reader.Read();
		}
		XlsChartShape chartShape = null;
		// If the chart element is never reached, no chart is added and null is returned.
		if (reader.LocalName == RecordTableEnumerator.b("", 17))
		{
			chartShape = (XlsChartShape) ((XlsWorksheetChartsCollection) sheet.Charts).Add();
			XlsChart chart = chartShape.ChartObject;
			WorksheetDataHolder holder = sheet.DataHolder;
			ChartSeriesCollection charts = holder.umj();
			RelationsCollection relations = holder.umr();
			// The data holder is attached to the chart only for the duration of ParseChartPart and
			// cleared right after.
			chart.DataHolder = holder;
			ParseChartPart(reader, chart, relations, charts, path);
			chart.DataHolder = null;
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
			// The cNvPr id becomes the shape id, and int.Parse throws if that id is not a whole
			// number.
			chartShape.ShapeId = int.Parse(relid);
		}
		return chartShape;
	}
}
