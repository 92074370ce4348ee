/*
 * Reads a worksheet's drawing-anchor XML into shape objects. ReadShape2 walks an anchor element's
 * children and sends each one, by name through a lookup table built on first use, to readers for
 * rectangles, extent, text boxes, charts, extra data streams or generic shapes. It then applies
 * the collected anchor and placement value to the resulting shape. Readers that need several
 * passes copy the element into a MemoryStream and open fresh XmlReaders over it. The adup field
 * links calls: it affects text box reading and is cleared at the end of every ReadShape2 call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
	private void ReadWorksheetEntry(XmlReader reader, XlsWorksheetBase worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		// The element must be named Ignorable and carry a val attribute in the
		// markup-compatibility namespace; either failure raises the same XmlException.
		if(reader.LocalName != "Ignorable")
			throw new XmlException("reader doesn't point to 'Ignorable' element or this element doesn't contain qualified name on AlternateContent value");
		if(!reader.MoveToAttribute("val", "http://schemas.openxmlformats.org/markup-compatibility/2006"))
			throw new XmlException("reader doesn't point to 'Ignorable' element or this element doesn't contain qualified name on AlternateContent value");
		string xml = reader.Value;
		ChartDataHolder dataHolder = worksheet.DataHolder;
		// The attribute string is given to the data holder twice, first to parse shapes into the
		// worksheet's inner shapes and then to disable it.
		dataHolder.ParseShapeFromHtmlString((ShapeCollectionBase)worksheet.InnerShapes, xml, null);
		dataHolder.DisableShapeFromHtmlString(xml);
		// MoveToAttribute left the reader on the attribute, so it returns to the element before
		// Skip moves past the whole subtree.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadShape2(XmlReader reader, XlsWorksheetBase worksheet, string name, List<string> activeXTypes, Dictionary<string, object> activeXDictionary)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		if(activeXTypes == null)
			throw new ArgumentNullException("activeXTypes");
		// Whether the container is AlternateContent is recorded before reading into its children
		// and passed to ApplyAnchor.
		bool flag = reader.LocalName == "AlternateContent";
		string text = null;
		if(reader.MoveToAttribute("val"))
		{
			text = reader.Value;
		}
		reader.Read();
		Rectangle rect = default(Rectangle);
		Rectangle rect2 = default(Rectangle);
		XlsShape xlsShape = null;
		MemoryStream memoryStream = null;
		// The value -1 by -1 stands for no extent read; it is replaced only when a canvasOption
		// child appears.
		Size size = new Size(-1, -1);
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// The shared table is built once, on the first named element, and reused by later
			// calls.
			if(localName != null && LookupTables.AnchorElements == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add("sizeWithCell", 0);
				dictionary.Add("sizeWithSheet", 1);
				dictionary.Add("canvasOption", 2);
				dictionary.Add("endingCell", 3);
				dictionary.Add("pos", 4);
				dictionary.Add("anchorCell", 5);
				dictionary.Add("dataRange", 6);
				dictionary.Add("tabNames", 7);
				dictionary.Add("startingCell", 8);
				LookupTables.AnchorElements = dictionary;
			}
			int index;
			// Unknown names map to -1 and go to the default branch, as does tabNames, which has no
			// case of its own.
			if(localName == null || !LookupTables.AnchorElements.TryGetValue(localName, out index))
			{
				index = -1;
			}
			switch(index)
			{
				case 0:
					rect = ReadAnchorRect(reader);
					break;
				case 1:
					rect2 = ReadAnchorRect(reader);
					break;
				case 2:
					size = ReadExtentSize(reader);
					break;
				case 3:
					xlsShape = ReadShape(reader, worksheet, name, activeXTypes, activeXDictionary);
					break;
				case 4:
					reader.Skip();
					break;
				case 5:
					xlsShape = ReadTextBoxShape(reader, worksheet, ref memoryStream);
					if(adup)
					{
						xlsShape.EnableAlternateContent = adup;
					}
					break;
				case 6:
					// A dataRange child creates an empty shape if none exists yet, then appends
					// its copied XML to that shape's DataStreams.
					Stream stream = CopyNodeToStream(reader);
					if(xlsShape == null)
					{
						xlsShape = new XlsShape((ParentContainer)worksheet.AppImplementation, worksheet.InnerShapes);
						worksheet.InnerShapes.AddShape(xlsShape);
					}
					if(xlsShape.DataStreams == null)
					{
						xlsShape.DataStreams = new List<Stream>();
					}
					xlsShape.DataStreams.Add(stream);
					break;
				case 8:
					memoryStream = CopyNodeToStream(reader);
					xlsShape = ReadChartShape(memoryStream, worksheet, name);
					if(xlsShape != null)
					{
						// A successful parse clears memoryStream, so XmlDataStream keeps raw XML
						// only when the fallback blank shape was created or a text box supplied
						// it.
						memoryStream = null;
					}
					else
					{
						xlsShape = new XlsShape((ParentContainer)worksheet.AppImplementation, worksheet.InnerShapes);
						worksheet.InnerShapes.AddShape(xlsShape);
					}
					break;
				default:
					memoryStream = CopyNodeToStream(reader);
					xlsShape = ReadShape(memoryStream, worksheet, name);
					if(xlsShape != null)
					{
						memoryStream = null;
					}
					else
					{
						xlsShape = new XlsShape((ParentContainer)worksheet.AppImplementation, worksheet.InnerShapes);
						worksheet.InnerShapes.AddShape(xlsShape);
					}
					break;
			}
		}
		// Consumes the container's end tag so the caller's reader is positioned after the anchor.
		reader.Read();
		if(xlsShape != null)
		{
			ApplyAnchor(xlsShape, rect, rect2, size, flag);
		}
		ApplyPlacementFlags(xlsShape, text);
		xlsShape.XmlDataStream = memoryStream;
		// Resets the flag so it does not carry into the next anchor.
		adup = false;
	}

	private XlsShape ReadTextBoxShape(XmlReader reader, XlsWorksheetBase worksheet, ref MemoryStream dataStream)
	{
		// The node is copied so it can be scanned twice. The first pass only finds the shape type
		// and id, and the second pass reads the content.
		dataStream = CopyNodeToStream(reader);
		dataStream.Position = 0L;
		reader = UtilityMethods.CreateReader(dataStream);
		ExcelShapeType shapeType = ExcelShapeType.Unknown;
		XlsShape xlsShape = null;
		int? shapeId = null;
		string link = null;
		if(reader.MoveToAttribute("fmlaLink"))
		{
			link = reader.Value;
		}
		// The scan stops at the first shapeProperties element. The id from cNvPr is captured only
		// while adup is set and the value parses as an int.
		while(reader.NodeType != XmlNodeType.None)
		{
			reader.Read();
			if(reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if(reader.LocalName == "shapeProperties")
			{
				if(reader.MoveToAttribute("textBox") && XmlConvert.ToBoolean(reader.Value))
				{
					shapeType = ExcelShapeType.TextBox;
				}
				break;
			}
			if(adup && reader.LocalName == "cNvPr" && reader.MoveToAttribute("id"))
			{
				int id;
				if(int.TryParse(reader.Value, out id))
				{
					shapeId = id;
				}
			}
		}
		dataStream.Position = 0L;
		// Rewinds and creates a new reader so TextBoxXmlReader starts from the top of the copied
		// node.
		reader = UtilityMethods.CreateReader(dataStream);
		// shapeType is only ever Unknown or TextBox here, so one of the two branches always runs.
		if(shapeType == ExcelShapeType.Unknown)
		{
			xlsShape = new XlsShape((ParentContainer)worksheet.AppImplementation, worksheet.InnerShapes);
			if(shapeId.HasValue)
			{
				xlsShape.ShapeId = shapeId.Value;
			}
			worksheet.InnerShapes.AddShape(xlsShape);
		}
		else if(shapeType == ExcelShapeType.TextBox)
		{
			ITextBoxLinkShape textBox = worksheet.Shapes.AddTextBox();
			if(link != null && link.Length > 0)
			{
				textBox.FormulaLink = string.Format("{0}", link);
			}
			xlsShape = (XlsShape)textBox;
			TextBoxXmlReader.ReadTextBox(textBox, reader, this);
			if(shapeId.HasValue)
			{
				xlsShape.ShapeId = shapeId.Value;
			}
		}
		return xlsShape;
	}

	private XlsShape ReadChartShape(MemoryStream xmlDataStream, XlsWorksheetBase worksheet, string name)
	{
		if(xmlDataStream == null)
			throw new ArgumentNullException("xmlDataStream");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		xmlDataStream.Position = 0L;
		XmlReader xmlReader = UtilityMethods.CreateReader(xmlDataStream);
		xmlReader.Read();
		string name2 = null;
		string text = "0";
		// Scans forward to graphicData, or to the end. The id is taken from cNvPr only when that
		// element also has a name, otherwise text stays "0".
		while(xmlReader.LocalName != "graphicData" && xmlReader.NodeType != XmlNodeType.None)
		{
			if(xmlReader.LocalName == "cNvPr")
			{
				if(xmlReader.MoveToAttribute("name"))
				{
					name2 = xmlReader.Value;
					if(xmlReader.MoveToAttribute("id"))
					{
						text = xmlReader.Value;
					}
				}
			}
			xmlReader.Read();
		}
		XlsChartShape val = null;
		if(xmlReader.LocalName == "graphicData")
		{
			// A chart is created only when graphicData was reached; otherwise null is returned and
			// ReadShape2 creates a blank shape instead.
			val = (XlsChartShape)(worksheet.Charts as XlsWorksheetChartsCollection).Add();
			XlsChart chartObject = val.ChartObject;
			ChartDataHolder dataHolder = worksheet.DataHolder;
			ChartDataCache chartDataCache = dataHolder.GetChartDataCache();
			RelationsCollection relations = dataHolder.ParseRelationInfo();
			// The data holder is attached only for the duration of ReadChartRelations and then
			// detached.
			chartObject.DataHolder = dataHolder;
			ReadChartRelations(xmlReader, chartObject, relations, chartDataCache, name);
			chartObject.DataHolder = null;
			if(name2 != null)
			{
				val.Name = name2;
			}
		}
		if(val != null)
		{
			val.ShapeId = int.Parse(text);
		}
		return val;
	}
}
