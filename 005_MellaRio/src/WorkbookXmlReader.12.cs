using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Reads a picture element and adds the picture to the worksheet.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="worksheet">The <see cref="XlsWorksheetBase"/>.</param>
	/// <param name="drawingPath">The path to drawing part.</param>
	/// <param name="usedRelations">The list that receives the identifiers of the relations used by the picture.</param>
	/// <param name="notPlacedImages">The dictionary that includes the images which are not directly added to the <see cref="XlsWorkbook"/>, but to the picture.</param>
	/// <returns>A <see cref="XlsShape"/>.</returns>
	private XlsShape ReadShape(XmlReader xmlReader, XlsWorksheetBase worksheet, string drawingPath, List<string> usedRelations, Dictionary<string, object> notPlacedImages)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");
		if (usedRelations == null)
			throw new ArgumentNullException("usedRelations");
		if (xmlReader.LocalName != "pic")
			throw new XmlException("xmlReader");

		XlsBitmapShape xlsShape = new ExcelPicture(worksheet.AppImplementation, worksheet.InnerShapes);
		WorksheetDataHolder dataHolder = worksheet.DataHolder;
		RelationsCollection relations = dataHolder.GetShapeRelations();
		ChartContext chartContext = dataHolder.GetChartContext();

		if (xmlReader.MoveToAttribute(XlsxShapeNodes.Macro))
		{
			xlsShape.Macro = xmlReader.Value;
			xmlReader.MoveToElement();
		}
		xmlReader.Read();

		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			switch (xmlReader.LocalName)
			{
				case XlsxShapeNodes.NonVisualPictureProperties:
					ReadShapeContent(xmlReader, xlsShape, relations, drawingPath, chartContext, usedRelations, notPlacedImages);
					break;
				case XlsxShapeNodes.BlipFillProperties:
					ReadSourceRect(xmlReader, xlsShape, relations, drawingPath, chartContext, usedRelations, notPlacedImages);
					break;
				case XlsxShapeNodes.ShapeProperties:
					SaveShapeProperties(xmlReader, xlsShape);
					break;
				default:
					xmlReader.Skip();
					break;
			}
		}
		xmlReader.Read();
		worksheet.InnerShapes.Add(xlsShape);
		return xlsShape;
	}

	/// <summary>
	/// Reads a "spPr" element and keeps its markup.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="shape">A <see cref="XlsShape"/>.</param>
	private void SaveShapeProperties(XmlReader xmlReader, XlsShape shape)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (xmlReader.LocalName != XlsxShapeNodes.ShapeProperties)
			throw new XmlException("xmlReader");

		XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
		if (bitmapShape == null)
		{
			xmlReader.Skip();
			return;
		}
		MemoryStream stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
		writer.WriteNode(xmlReader, false);
		writer.Flush();
		bitmapShape.ShapePropertiesStream = stream;
	}

	/// <summary>
	/// Reads a "blipFill" element.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="xlsShape">A <see cref="XlsBitmapShape"/>.</param>
	/// <param name="drawingRelations">The relations that associated with the drawing.</param>
	/// <param name="drawingPath">A drawing path relative to xls/xlsx file and ended with '/' character.</param>
	/// <param name="chartContext">The context that resolves the related parts.</param>
	/// <param name="usedRelations">The list that receives the identifiers of the relations used by the picture.</param>
	/// <param name="notPlacedImages">The images those has not been directly added to <see cref="XlsWorkbook"/>, but to the picture.</param>
	private void ReadSourceRect(XmlReader xmlReader, XlsBitmapShape xlsShape, RelationsCollection drawingRelations, string drawingPath, ChartContext chartContext, List<string> usedRelations, Dictionary<string, object> notPlacedImages)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (xlsShape == null)
			throw new ArgumentNullException("xlsShape");
		if (usedRelations == null)
			throw new ArgumentNullException("usedRelations");
		if (xmlReader.LocalName != XlsxShapeNodes.BlipFillProperties)
			throw new XmlException("xmlReader");

		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			switch (xmlReader.LocalName)
			{
				case XlsxShapeNodes.Blip:
					ReadBlip(xmlReader, xlsShape, drawingRelations, drawingPath, chartContext, usedRelations, notPlacedImages);
					break;
				case XlsxShapeNodes.SourceRect:
					var ms = new MemoryStream();
					var wt = UtilityMethods.CreateXmlWriter(ms, Encoding.UTF8);
					wt.WriteNode(xmlReader, false);
					wt.Flush();
					xlsShape.SourceRectStream = ms;
					break;
				case XlsxShapeNodes.Stretch:
				case XlsxShapeNodes.Tile:
					xmlReader.Skip();
					break;
				default:
					throw new XmlException("xmlReader");
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Reads a "blip" element, loads the linked image and keeps the element's child markup.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="xlsShape">A <see cref="XlsBitmapShape"/>.</param>
	/// <param name="drawingRelations">The relations that associated with the drawing.</param>
	/// <param name="drawingPath">A drawing path relative to xls/xlsx file and ended with '/' character.</param>
	/// <param name="chartContext">The context that resolves the related parts.</param>
	/// <param name="usedRelations">The list that receives the identifiers of the relations used by the picture.</param>
	/// <param name="notPlacedImages">The images those has not been directly added to <see cref="XlsWorkbook"/>, but to the picture.</param>
	private void ReadBlip(XmlReader xmlReader, XlsBitmapShape xlsShape, RelationsCollection drawingRelations, string drawingPath, ChartContext chartContext, List<string> usedRelations, Dictionary<string, object> notPlacedImages)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (xlsShape == null)
			throw new ArgumentNullException("xlsShape");
		if (drawingRelations == null)
			throw new ArgumentNullException("drawingRelations");
		if (drawingPath == null)
			throw new ArgumentNullException("drawingPath");
		if (chartContext == null)
			throw new ArgumentNullException("chartContext");
		if (usedRelations == null)
			throw new ArgumentNullException("usedRelations");

		if (xmlReader.MoveToAttribute(XlsxShapeNodes.Blip_Namespace_Edit_Command, XlsxShapeNodes.RelationshipNamespace))
		{
			string relationId = xmlReader.Value;
			var relation = drawingRelations[relationId];
			usedRelations.Add(relationId);
			if (relation == null)
				throw new XmlException("relationId");

			var item = chartContext.ResolveItem(relation, drawingPath);
			Image picture = chartContext.GetImage(item.GetItemName());
			xlsShape.Picture = picture;

			XlsWorkbook workbook = (XlsWorkbook)xlsShape.Workbook;
			var image = workbook.ShapesData.Pictures[(int)xlsShape.BlipId - 1];
			image.SetSourcePath(item.GetItemName());

			notPlacedImages[item.GetItemName()] = null;
		}
		xmlReader.MoveToElement();

		if (xmlReader.IsEmptyElement == false)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
			writer.WriteStartElement(XlsxShapeNodes.Blip);
			xmlReader.Read();
			while (xmlReader.NodeType != XmlNodeType.EndElement)
			{
				writer.WriteNode(xmlReader, false);
			}
			writer.WriteEndElement();
			writer.Flush();
			xlsShape.BlipSubNodesStream = stream;
		}
		xmlReader.Skip();
	}

	/// <summary>
	/// Reads the non-visual properties of a picture.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="shape">A <see cref="XlsShape"/>.</param>
	/// <param name="drawingRelations">A <see cref="RelationsCollection"/> object that represents the relations of this packaged defined in xml file.</param>
	/// <param name="drawingPath">A drawing path relative to xls/xlsx file and ended with '/' character.</param>
	/// <param name="chartContext">The context that resolves the related parts.</param>
	/// <param name="usedRelations">The list that receives the identifiers of the relations used by the picture.</param>
	/// <param name="notPlacedImages">A collection that contains images those has not been directly added to <see cref="XlsWorkbook"/>, but to the picture.</param>
	private void ReadShapeContent(XmlReader xmlReader, XlsShape shape, RelationsCollection drawingRelations, string drawingPath, ChartContext chartContext, List<string> usedRelations, Dictionary<string, object> notPlacedImages)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (drawingRelations == null)
			throw new ArgumentNullException("drawingRelations");
		if (drawingPath == null)
			throw new ArgumentNullException("drawingPath");
		if (chartContext == null)
			throw new ArgumentNullException("chartContext");
		if (usedRelations == null)
			throw new ArgumentNullException("usedRelations");
		if (xmlReader.LocalName != XlsxShapeNodes.NonVisualPictureProperties)
			throw new XmlException("xmlReader");

		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			switch (xmlReader.LocalName)
			{
				case XlsxShapeNodes.NonVisualDrawingProperties:
					ParseShapeProperties(xmlReader, shape);
					break;
				case XlsxShapeNodes.NonVisualPictureDrawingProperties:
					ReadShapeNode(xmlReader, shape);
					break;
				case XlsxShapeNodes.NonVisualProperties:
					ParseShapeRelations(xmlReader, shape, drawingRelations, drawingPath, chartContext, usedRelations, notPlacedImages);
					break;
				default:
					throw new XmlException("xmlReader");
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Checks and skips the non-visual picture drawing properties.
	/// </summary>
	/// <param name="xmlReader">The <see cref="XmlReader"/>.</param>
	/// <param name="shape">A <see cref="XlsShape"/>.</param>
	private void ReadShapeNode(XmlReader xmlReader, XlsShape shape)
	{
		if (xmlReader == null)
			throw new ArgumentNullException("xmlReader");
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (xmlReader.LocalName != XlsxShapeNodes.NonVisualPictureDrawingProperties)
			throw new XmlException("xmlReader");

		xmlReader.Skip();
	}
}
