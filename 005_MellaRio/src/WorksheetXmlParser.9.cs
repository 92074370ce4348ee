/*
 * Reads a DrawingML picture element ("pic") from worksheet drawing XML into a bitmap shape and
 * adds it to the sheet's shapes. ReadShape walks the children of pic and hands nvPicPr, blipFill
 * and spPr to helpers. blipFill goes through ReadBitmapShape to ReadBlipFill, for the image, and
 * to ReadCropAttributes, for the crop. ReadBlipFill resolves the r:embed relation to an image
 * part, loads it into the picture and records the relation id in streamIds. The spPr subtree and
 * the children of blip are copied into memory streams held by the picture, and the blip copy is
 * read again for alpha and extension data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
	/// <summary>
	/// The reader must be on the pic start element. It ends past pic's end tag, and the new picture
	/// is returned.
	/// </summary>
	private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> streamIds, Dictionary<string, object> itemsToRemove)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (sheet == null)
			throw new ArgumentNullException("sheet");
		if (streamIds == null)
			throw new ArgumentNullException("streamIds");
		if (reader.LocalName != "pic")
			throw new XmlException("Unexpected xml tag.");

		XlsBitmapShape picture = new ExcelPicture(sheet.AppImplementation, sheet.InnerShapes);
		ChartDataHolder holder = sheet.DataHolder;
		RelationsCollection relations = holder.aqsq();
		ChartDataCache cache = holder.aqsi();

		// MoveToElement returns the reader from the attribute to the element, so the next Read
		// steps into pic's children.
		if (reader.MoveToAttribute("macro"))
		{
			picture.Macro = reader.Value;
			reader.MoveToElement();
		}
		reader.Read();

		// Each helper consumes its whole element, so the loop moves forward only through them or
		// through Skip. Non-element nodes such as whitespace are skipped.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "nvPicPr":
						ReadShapeElement(reader, picture, relations, parentPath, cache, streamIds, itemsToRemove);
						break;
					case "blipFill":
						ReadBitmapShape(reader, picture, relations, parentPath, cache, streamIds, itemsToRemove);
						break;
					case "spPr":
						ReadShapeProperties(reader, picture);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			else
				reader.Skip();
		}

		// Consumes pic's end tag so the caller's loop continues at the next sibling.
		reader.Read();
		sheet.InnerShapes.__n5feceb66ffc86f38d952786c(picture);

		return picture;
	}

	// update shape properties from spPr
	private void ReadShapeProperties(XmlReader reader, XlsShape shape)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shape == null)
			throw new ArgumentNullException("XlsPicture == null!");
		if (reader.LocalName != "spPr")
			throw new XmlException("Unexpected xml tag.");

		// A shape that is not a bitmap shape has its spPr skipped entirely.
		XlsBitmapShape picture = shape as XlsBitmapShape;
		if (picture == null)
		{
			reader.Skip();
			return;
		}

		Stream stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.cjq(stream, Encoding.UTF8);
		// WriteNode copies the whole spPr subtree, start tag included, and leaves the reader past
		// its end tag.
		writer.WriteNode(reader, false);
		writer.Flush();
		picture.ShapePropertiesStream = stream;
	}

	// update shape properties from blipFill
	private void ReadBitmapShape(XmlReader reader, XlsBitmapShape picture, RelationsCollection relations, string parentPath, ChartDataCache cache, List<string> streamIds, Dictionary<string, object> itemsToRemove)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (picture == null)
			throw new ArgumentNullException("sh_Picture");
		if (streamIds == null)
			throw new ArgumentNullException("streamIds");
		if (reader.LocalName != "blipFill")
			throw new XmlException("Unexpected xml tag.");

		// Any child other than blip, srcRect, stretch or tile raises XmlException. Stretch and
		// tile are skipped without being read.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "blip":
						ReadBlipFill(reader, picture, relations, parentPath, cache, streamIds, itemsToRemove);
						break;
					case "srcRect":
						ReadCropAttributes(reader, picture);
						break;
					case "stretch":
					case "tile":
						reader.Skip();
						break;
					default:
						throw new XmlException("Unexpected xml tag.");
				}
			}
			else
				reader.Skip();
		}
		// Consumes blipFill's end tag.
		reader.Read();
	}

	// update shape properties from blip
	private void ReadBlipFill(XmlReader reader, XlsBitmapShape picture, RelationsCollection relations, string parentPath, ChartDataCache cache, List<string> streamIds, Dictionary<string, object> itemsToRemove)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (picture == null)
			throw new ArgumentNullException("sh_Picture");
		if (relations == null)
			throw new ArgumentNullException("relations");
		if (parentPath == null)
			throw new ArgumentNullException("parentPath");
		if (cache == null)
			throw new ArgumentNullException("cache");
		if (streamIds == null)
			throw new ArgumentNullException("streamIds");

		// MoveToAttribute matches the qualified name here, so the attribute is found only when its
		// prefix is literally "r".
		if (reader.MoveToAttribute("r:embed"))
		{
			string relId = reader.Value;
			RelationEntry rel = relations[relId];
			// The id is added to streamIds before the null check, so it is recorded even when the
			// lookup fails and the exception follows.
			streamIds.Add(relId);
			if (rel == null)
				throw new XmlException("Cannot find required relation.");

			ImagePart image = cache.myn(rel, parentPath);
			System.Drawing.Image bmp = cache.mzv(image.adrr());

			picture.Picture = bmp;

			XlsWorkbook wb = (XlsWorkbook)picture.Workbook;
			// BlipId is used as a 1-based index: a BlipId of 3 selects Pictures[2].
			PictureData pd = wb.ShapesData.Pictures[(int)picture.BlipId - 1];
			pd.ajwf(image.adrr());
			itemsToRemove[image.adrr()] = null;
		}
		reader.MoveToElement();

		// The children of blip are copied into a new "blip" wrapper element. That copy is then
		// parsed by ReadBlip.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			if (reader.NodeType != XmlNodeType.EndElement)
			{
				MemoryStream stream = new MemoryStream();
				XmlWriter writer = UtilityMethods.cjq(stream, Encoding.UTF8);
				writer.WriteStartElement("blip");

				while (reader.NodeType != XmlNodeType.EndElement)
				{
					// WriteNode writes the current node and moves the reader past it, so the loop
					// stops on blip's end tag.
					writer.WriteNode(reader, false);
				}

				writer.WriteEndElement();
				writer.Flush();
				picture.BlipSubNodesStream = stream;
				// The stream is rewound so that the new reader starts at the beginning of the
				// copied XML.
				picture.BlipSubNodesStream.Position = 0;
				XmlReader blipReader = UtilityMethods.cjq(picture.BlipSubNodesStream);
				blipReader.Read();

				while (blipReader.NodeType != XmlNodeType.EndElement)
				{
					if (blipReader.NodeType == XmlNodeType.Element && blipReader.LocalName == "blip")
						ReadBlip(blipReader, picture);
					blipReader.Read();
				}
			}
		}
		// Whether the reader is on blip itself (empty, or without r:embed content) or on blip's
		// end tag, Skip moves past it.
		reader.Skip();
	}

	// update shape properties from the sub nodes of blip
	private void ReadBlip(XmlReader reader, XlsBitmapShape picture)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (picture == null)
			throw new ArgumentNullException("XlsPicture == null!");
		if (reader.LocalName != "blip")
			throw new XmlException("Unexpected xml tag.");

		// Only alphaModFix and extLst are dispatched. Other elements are not skipped, so the loop
		// walks into their children node by node.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "alphaModFix":
						ReadBitmapShape(reader, picture);
						break;
					case "extLst":
						ReadBitmapShapeBody(reader, picture);
						break;
				}
			}
			reader.Read();
		}
	}

	// update shape properties from srcRect
	private void ReadCropAttributes(XmlReader reader, XlsBitmapShape picture)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (picture == null)
			throw new ArgumentNullException("XlsPicture == null!");
		if (reader.LocalName != "srcRect")
			throw new XmlException("Unexpected xml tag.");

		// Each of l, b, r and t is parsed as a double with the current culture and truncated to
		// int. For example, l="12500.7" gives a CropLeftOffset of 12500. A missing or unparsable
		// attribute leaves its offset unchanged.
		string attr = reader.GetAttribute("l");
		double value = 0;
		if (double.TryParse(attr, out value))
			picture.CropLeftOffset = (int) value;

		attr = reader.GetAttribute("b");
		if (double.TryParse(attr, out value))
			picture.CropBottomOffset = (int) value;

		attr = reader.GetAttribute("r");
		if (double.TryParse(attr, out value))
			picture.CropRightOffset = (int) value;

		attr = reader.GetAttribute("t");
		if (double.TryParse(attr, out value))
			picture.CropTopOffset = (int) value;

		// Moves past srcRect together with any children.
		reader.Skip();
	}

	/// <summary>
	/// Each ext child is passed to ReadBitmapColors with false, and all other nodes are skipped.
	/// The reader is left on the extLst end tag, or on the element itself when it is empty, and
	/// ReadBlip's following Read moves past it.
	/// </summary>
	private void ReadBitmapShapeBody(XmlReader reader, XlsBitmapShape picture)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (picture == null)
			throw new ArgumentNullException("XlsPicture == null!");
		if (reader.LocalName != "extLst")
			throw new XmlException("Unexpected xml tag.");
		if (reader.IsEmptyElement)
			return;

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ext")
				ReadBitmapColors(reader, picture, false);
			else
				reader.Skip();
		}
	}
}
