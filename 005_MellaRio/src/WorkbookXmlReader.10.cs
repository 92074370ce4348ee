/*
 * Reads one anchored drawing element from worksheet XML and turns it into a shape on the sheet.
 * Anchor rectangles and the extent are collected from child elements, while picture, geometric,
 * chart and other drawing children are passed to dedicated readers. The resulting shape then gets
 * its anchors, placement and buffered XML. ReadShape buffers a geometric element, scans it once
 * for a text-box flag and shape id, and rewinds to build a plain shape or a text box.
 * ReadChartShape rescans a buffered chart element for name and id before parsing its relations.
 * The alternateContentEnabled field is read by both and cleared at the end of ReadShapes.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class WorkbookXmlReader
{
	private void ReadShapes(XmlReader reader, XlsWorksheetBase sheet, string partPath, List<string> names, Dictionary<string, object> items)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (names == null)
		{
			throw new ArgumentNullException("names");
		}
		// True only for an UnknownStartShape element; ApplyAnchors receives it at the end.
		bool boolean = reader.LocalName == "UnknownStartShape";
		string value = null;
		// Read before reader.Read() moves off the start element, after which its attributes are no
		// longer reachable.
		if (reader.MoveToAttribute("boolean"))
		{
			value = reader.Value;
		}
		reader.Read();
		Rectangle rc = default(Rectangle);
		Rectangle iR = default(Rectangle);
		XlsShape xlsShape = null;
		MemoryStream ms = null;
		// (-1, -1) stays in place when no Extent child appears.
		Size rawImageSize = new Size(-1, -1);
		// Each branch must leave the reader past the current element, or the loop would see the
		// same node again.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			switch (reader.LocalName)
			{
			case "UnknownOffset":
				rc = ReadAnchorRect(reader);
				break;
			case "UnknownChildAnchor":
				iR = ReadAnchorRect(reader);
				break;
			case "Extent":
				rawImageSize = ReadExtentSize(reader);
				break;
			case "Picture":
				xlsShape = ReadShape(reader, sheet, partPath, names, items);
				break;
			case "AlternateContent":
				reader.Skip();
				break;
			case "GeometricShape":
				// ms is filled by reference, so this buffered XML becomes the shape's
				// XmlDataStream at the end unless a later child replaces ms.
				xlsShape = ReadShape(reader, sheet, ref ms);
				if (alternateContentEnabled)
				{
					xlsShape.EnableAlternateContent = alternateContentEnabled;
				}
				break;
			case "RawImageStream":
			{
				// The image stream attaches to the latest shape, or to a new placeholder shape if
				// none exists yet.
				Stream item = CopyElementToStream(reader);
				if (xlsShape == null)
				{
					xlsShape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(xlsShape);
				}
				if (xlsShape.imageStreams == null)
				{
					xlsShape.imageStreams = new List<Stream>();
				}
				xlsShape.imageStreams.Add(item);
				break;
			}
			case "ChartImage":
				ms = CopyElementToStream(reader);
				xlsShape = ReadChartShape(ms, sheet, partPath);
				// A parsed chart clears ms so its XML is not also kept as XmlDataStream. A failed
				// parse leaves a placeholder shape that keeps the buffered XML.
				if (xlsShape != null)
				{
					ms = null;
				}
				else
				{
					xlsShape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(xlsShape);
				}
				break;
			default:
				ms = CopyElementToStream(reader);
				xlsShape = ReadDrawingShape(ms, sheet, partPath);
				if (xlsShape != null)
				{
					ms = null;
				}
				else
				{
					xlsShape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(xlsShape);
				}
				break;
			}
		}
		// Consumes the closing tag of the anchor element.
		reader.Read();
		if (xlsShape != null)
		{
			ApplyAnchors(xlsShape, rc, iR, rawImageSize, boolean);
		}
		ApplyPlacement(xlsShape, value);
		xlsShape.XmlDataStream = ms;
		// Reset so the flag affects only the shape just read.
		alternateContentEnabled = false;
	}

	private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, ref MemoryStream stream)
	{
		int result = 0;
		stream = CopyElementToStream(reader);
		stream.Position = 0L;
		reader = UtilityMethods.CreateReader(stream);
		ExcelShapeType excelShapeType = ExcelShapeType.Unknown;
		XlsShape result2 = null;
		int? num = null;
		// The scan stops at the first AlternateText or at the end of the buffer. If several
		// ShapeId elements precede it, the last parsable id wins.
		while (reader.NodeType != XmlNodeType.None)
		{
			reader.Read();
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (reader.LocalName == "AlternateText")
			{
				if (reader.MoveToAttribute("text") && XmlConvert.ToBoolean(reader.Value))
				{
					excelShapeType = ExcelShapeType.TextBox;
				}
				break;
			}
			if (alternateContentEnabled && reader.LocalName == "ShapeId" && reader.MoveToAttribute("id") && int.TryParse(reader.Value, out result))
			{
				num = result;
			}
		}
		// The first reader is exhausted, so a fresh reader starts at the beginning for
		// TextBoxReader.
		stream.Position = 0L;
		reader = UtilityMethods.CreateReader(stream);
		if (excelShapeType == ExcelShapeType.Unknown)
		{
			result2 = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
			if (num.HasValue)
			{
				result2.ShapeId = num.Value;
			}
			sheet.InnerShapes.AddShape(result2);
		}
		else if (excelShapeType == ExcelShapeType.TextBox)
		{
			ITextBoxShape textBoxShape = sheet.Shapes.AddTextBox();
			result2 = (XlsShape)textBoxShape;
			TextBoxReader.ReadTextBox(textBoxShape, reader, this);
			if (num.HasValue)
			{
				result2.ShapeId = num.Value;
			}
		}
		return result2;
	}

	private XlsShape ReadChartShape(MemoryStream stream, XlsWorksheetBase sheet, string partPath)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		stream.Position = 0L;
		XmlReader xmlReader = UtilityMethods.CreateReader(stream);
		xmlReader.Read();
		string value = null;
		// Used as the id when ShapeProperties has no id attribute, giving ShapeId 0.
		string text = "0";
		while (xmlReader.LocalName != "ChartEnd" && xmlReader.NodeType != XmlNodeType.None)
		{
			if (xmlReader.LocalName == "ShapeProperties" && xmlReader.MoveToAttribute("name"))
			{
				value = xmlReader.Value;
				if (xmlReader.MoveToAttribute("id"))
				{
					text = xmlReader.Value;
				}
			}
			xmlReader.Read();
		}
		XlsChartShape xlsChartShape = null;
		// Null is returned unless the scan ends on a Chart element. The caller then adds a
		// placeholder shape.
		if (xmlReader.LocalName == "Chart")
		{
			xlsChartShape = (XlsChartShape)((XlsWorksheetChartsCollection)sheet.Charts).Add();
			MellaRio.Core.Spreadsheet.Charts.XlsChart chartObject = xlsChartShape.ChartObject;
			WorksheetDataHolder dataHolder = sheet.DataHolder;
			ChartContext obj = dataHolder.CreateChartContext();
			RelationsCollection chartRelations = dataHolder.GetChartRelations();
			((XlsWorksheetBase)chartObject).DataHolder = dataHolder;
			// The sheet's data holder is attached to the chart only while ParseChartRelations
			// runs, then detached again.
			ParseChartRelations(xmlReader, chartObject, chartRelations, obj, partPath);
			((XlsWorksheetBase)chartObject).DataHolder = null;
			if (value != null)
			{
				xlsChartShape.Name = value;
			}
		}
		if (xlsChartShape != null)
		{
			// int.Parse throws on a non-numeric id. For example, name "Chart 1" with id "4" yields
			// Name "Chart 1" and ShapeId 4.
			xlsChartShape.ShapeId = int.Parse(text);
		}
		return xlsChartShape;
	}
}
