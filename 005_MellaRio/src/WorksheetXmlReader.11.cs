/*
 * Reads one shape element from a worksheet drawing and turns it into a shape object. It copies the
 * element into a memory stream and scans the copy once to choose the shape kind and collect the
 * id, name, link text and shadow values. It then rereads the copy from the start, so the text
 * reader sees the whole element. Text boxes and preset shapes go into the parent's shape
 * collection and get their text from ShapeTextReader; anything else becomes a plain XlsShape in
 * the parent's inner shapes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private XlsShape ReadShape(System.Xml.XmlReader reader,
		XlsWorksheetBase parent, string drawingDirectory,
		List<string> imageUrlsList, ref MemoryStream outStream)
	{
		((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.All;
		outStream = CopyNodeToStream(reader);
		((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.Significant;
		outStream.Position = 0;
		// From here on, reader reads the copy; the copy also goes back to the caller through the
		// ref parameter.
		reader = UtilityMethods.CreateReader(outStream);
		string shapeName;

		int val;
		ExcelShapeType type = ExcelShapeType.Unknown;
		PrstGeomShapeType prstGeomType = PrstGeomShapeType.Rect;

		XlsShape shape = null;
		int? shapeId = null;
		int transparency = 0;
		int blur = 0;
		int distance = 0;
		int angle = 0;
		int size = 0;

		string shadowColorName = null;
		string shadowColor = null;

		WorksheetDataHolder dataHolder = parent.DataHolder;
		RelationsCollection relationsCollection = dataHolder.GetRelations();
		WorkbookSerializer chartData = dataHolder.GetChartData();
		string textboxLinkString = null;

		if (reader.MoveToAttribute("string"))
			textboxLinkString = reader.Value;

		shapeName = null;

		// After Read passes the end of the copy, NodeType becomes None, which ends this loop and
		// the inner one.
		while (reader.NodeType != XmlNodeType.None)
		{
			reader.Read();
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			if (reader.LocalName == "textbox")
			{
				// An enabled textbox stops the scan at once, so no shadow data after it is read.
				if (reader.MoveToAttribute("on") && XmlConvert.ToBoolean(reader.Value))
				{
					type = ExcelShapeType.TextBox;
					break;
				}
				continue;
			}

			if (asml && reader.LocalName == "shapetype" && reader.MoveToAttribute("id"))
			{
				if (int.TryParse(reader.Value, out val))
					shapeId = val;
				if (reader.MoveToAttribute("name"))
					shapeName = reader.Value;
				continue;
			}

			if (reader.LocalName != "group")
				continue;

			while (reader.NodeType != XmlNodeType.None)
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "shape"
					&& reader.MoveToAttribute("type"))
				{
					// Enum.Parse is case-sensitive here, so the first letter is upper-cased; for
					// example, "rect" becomes "Rect". An unknown name throws, and the catch falls
					// back to Unknown and leaves the inner loop.
					char[] chars = reader.Value.ToCharArray();
					chars[0] = char.ToUpper(chars[0]);

					string temp = new string(chars);
					try
					{
						prstGeomType = (PrstGeomShapeType)
									   Enum.Parse(typeof(PrstGeomShapeType), temp, false);
						type = ExcelShapeType.PrstGomShape;
					}
					catch
					{
						type = ExcelShapeType.Unknown;
						break;
					}
				}

				if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "extrusion")
					continue;

				reader.Read();
				if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "shadow")
					continue;

				// Blur and offset are divided by 12700 and truncated, so 25400 gives 2. Angle is
				// divided by 60000, so 5400000 gives 90. Size is divided by 1000, so 100000 gives
				// 100.
				if (reader.MoveToAttribute("blur") && int.TryParse(reader.Value, out val))
					blur = val / 12700;
				if (reader.MoveToAttribute("offset") && int.TryParse(reader.Value, out val))
					distance = val / 12700;
				if (reader.MoveToAttribute("angle") && int.TryParse(reader.Value, out val))
					angle = val / 60000;
				if (reader.MoveToAttribute("size") && int.TryParse(reader.Value, out val))
					size = val / 1000;

				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "color")
				{
					if (reader.MoveToAttribute("name"))
						shadowColorName = reader.Value;

					reader.Read();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "opacity"
						&& reader.MoveToAttribute("value") && int.TryParse(reader.Value, out val))
						transparency = 100 - val / 1000;
				}

				// This check uses the current node, which after a color element is the node that
				// follows its opacity.
				if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "color2")
					continue;

				if (reader.MoveToAttribute("value"))
					shadowColor = reader.Value;

				reader.Read();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "opacity"
					&& reader.MoveToAttribute("value") && int.TryParse(reader.Value, out val))
					transparency = 100 - val / 1000;
			}
		}

		// The copy is rewound so that ShapeTextReader parses the element from its start.
		outStream.Position = 0;
		reader = UtilityMethods.CreateReader(outStream);

		// Under a ChartPartsView, only text boxes keep their kind; every other shape takes the
		// plain-shape path.
		if (parent is ChartPartsView && type != ExcelShapeType.TextBox)
			type = ExcelShapeType.Unknown;

		if (type == ExcelShapeType.TextBox)
		{
			ITextBoxLinkShape textBox = parent.Shapes.AddTextBox();
			if (textboxLinkString != null)
			{
				if (textboxLinkString.Length > 0)
					textBox.FormulaLink = string.Format("'{0}'", textboxLinkString);
			}

			shape = (XlsShape)textBox;
			ShapeTextReader.ReadTextBoxData((ITextBox)textBox, reader, relationsCollection,
				drawingDirectory, imageUrlsList, chartData, this);
			if (shapeId.HasValue)
				shape.ShapeId = shapeId.Value;
			return shape;
		}

		if (type == ExcelShapeType.PrstGomShape)
		{
			IPrstGeomShape prstShape = parent.Shapes.AddPrstGeomShape(prstGeomType);
			shape = (XlsShape)prstShape;
			if (textboxLinkString != null && textboxLinkString.Length > 0)
			{
				// A leading "=" is dropped, so "=A1" becomes "'A1'". The text box branch does not
				// strip it.
				if (textboxLinkString.StartsWith("="))
					textboxLinkString = textboxLinkString.Substring(1, textboxLinkString.Length - 1);
				prstShape.FormulaLink = string.Format("'{0}'", textboxLinkString);
			}

			ShapeTextReader.ReadTextBoxData((ITextBox)prstShape, reader, relationsCollection,
				drawingDirectory, imageUrlsList, chartData, this);
			if (shapeId.HasValue)
				shape.ShapeId = shapeId.Value;

			// Shadow values are applied only if a color was found. Zero values leave the shadow's
			// own settings, while transparency is always written.
			if (shadowColorName == null && shadowColor == null)
				return shape;

			if (blur != 0)
				prstShape.Shadow.Blur = blur;
			if (distance != 0)
				prstShape.Shadow.Distance = distance;
			if (angle != 0)
				prstShape.Shadow.Angle = angle;
			if (size != 0)
				prstShape.Shadow.Size = size;
			prstShape.Shadow.Transparency = transparency;

			// color2 takes priority over the named color and is read as an HTML hex color.
			if (shadowColor != null)
				prstShape.Shadow.Color = ColorTranslator.FromHtml("#" + shadowColor);
			else
				prstShape.Shadow.Color = Color.FromName(shadowColorName);

			prstShape.Shadow.HasCustomStyle = true;
			return shape;
		}

		// This is the fallback for unknown or unparsed shapes: only the id and name are kept.
		shape = new XlsShape((CollectionOwner)parent.AppImplementation, parent.InnerShapes);
		if (shapeId.HasValue)
			shape.ShapeId = shapeId.Value;
		if (shapeName != null)
			shape.Name = shapeName;

		//add shape in group
		parent.InnerShapes.AddShape(shape);

		return shape;
	}
}
