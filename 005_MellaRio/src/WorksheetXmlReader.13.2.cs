/*
 * Parses the drawing markup for a picture shape in a worksheet. ReadPictureShape walks the
 * children of a pic element and hands the non-visual properties, blip fill and shape properties to
 * helper readers. When the element is done, it registers the finished shape with the worksheet's
 * shape collection. ReadBlipEmbed resolves the blip's embed relationship id through the
 * worksheet's relations and image store, attaches the image and records its path in the caller's
 * imagePaths dictionary. Shape properties and blip children are copied verbatim into memory
 * streams kept on the shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Fills the rectangle from child elements; cwMode and cheightMode are scaled by 4000 and
	/// overwrite X or Y, so "0.5" gives 2000, and whichever of x or cwMode comes last wins. An
	/// unknown child element throws.
	/// </summary>
	private System.Drawing.Rectangle ReadShapeBounds(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		System.Drawing.Rectangle rectangle = default(System.Drawing.Rectangle);
		// Moves from the start element onto its first child node; whitespace and other non-element
		// nodes are skipped by the loop.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// ReadElementContentAsString consumes the whole child element, so the loop advances
			// without an explicit Read.
			string text = reader.ReadElementContentAsString();
			switch (localName)
			{
			case "x":
				rectangle.X = XmlConvert.ToInt32(text);
				break;
			case "cx":
				rectangle.Width = XmlConvert.ToInt32(text);
				break;
			case "y":
				rectangle.Y = XmlConvert.ToInt32(text);
				break;
			case "cy":
				rectangle.Height = XmlConvert.ToInt32(text);
				break;
			case "cwMode":
				rectangle.X = (int)(XmlConvert.ToDouble(text) * 4000.0);
				break;
			case "cheightMode":
				rectangle.Y = (int)(XmlConvert.ToDouble(text) * 4000.0);
				break;
			default:
				throw new XmlException("Unexpected content xml content!");
			}
		}
		// Steps past the closing tag so the caller's loop resumes at the next sibling.
		reader.Read();
		return rectangle;
	}

	private XlsShape ReadPictureShape(XmlReader reader, XlsWorksheetBase worksheet, string parentPath, List<string> relationIds, Dictionary<string, object> imagePaths)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException("shapes");
		}
		if (reader.LocalName != "pic")
		{
			throw new XmlException("Unexpected content xml content!");
		}
		// The shape is only added to the worksheet's collection at the end, so an XmlException
		// thrown while reading children leaves it unregistered.
		XlsBitmapShape xlsBitmapShape = new ExcelPicture(worksheet.AppImplementation, worksheet.InnerShapes);
		WorksheetDataHolder dataHolder = worksheet.DataHolder;
		RelationsCollection relationCollection = dataHolder.GetRelations();
		ChartSeriesCollection imageStore = dataHolder.GetImageStore();
		if (reader.MoveToAttribute("macro"))
		{
			xlsBitmapShape.Macro = reader.Value;
			// Returns from the attribute to the element so the following Read enters its children.
			reader.MoveToElement();
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "nvPicPr")
			{
				this.ReadShape(reader, xlsBitmapShape, relationCollection, parentPath, imageStore, relationIds, imagePaths);
			}
			else if (localName == "blipFill")
			{
				this.ReadBlipFill(reader, xlsBitmapShape, relationCollection, parentPath, imageStore, relationIds, imagePaths);
			}
			else if (localName == "spPr")
			{
				this.ReadShapeProperties(reader, xlsBitmapShape);
			}
			else
			{
				// Unrecognised children of pic are ignored here, whereas ReadBlipFill throws on
				// them.
				reader.Skip();
			}
		}
		reader.Read();
		worksheet.InnerShapes.AddShape(xlsBitmapShape);
		return xlsBitmapShape;
	}

	private void ReadShapeProperties(XmlReader reader, XlsShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (reader.LocalName != "spPr")
		{
			throw new XmlException("Unexpected content xml content!");
		}
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		if (xlsBitmapShape == null)
		{
			// Non-bitmap shapes discard the whole spPr subtree.
			reader.Skip();
			return;
		}
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.CreateWriter(memoryStream, System.Text.Encoding.UTF8);
		// WriteNode copies spPr with its full subtree and leaves the reader after its end tag.
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		xlsBitmapShape.ShapePropertiesStream = memoryStream;
	}

	private void ReadBlipFill(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string parentPath, ChartSeriesCollection imageStore, List<string> relationIds, Dictionary<string, object> imagePaths)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException("relationIds");
		}
		if (reader.LocalName != "blipFill")
		{
			throw new XmlException("Unexpected content xml content!");
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "blip")
			{
				this.ReadBlipEmbed(reader, shape, relations, parentPath, imageStore, relationIds, imagePaths);
			}
			else if (localName == "srcRect")
			{
				this.ReadBitmapCrop(reader, shape);
			}
			else if (localName == "stretch" || localName == "tile")
			{
				// stretch and tile carry nothing read here; any other child of blipFill throws.
				reader.Skip();
			}
			else
			{
				throw new XmlException("Unexpected content xml content!");
			}
		}
		reader.Read();
	}

	private void ReadBlipEmbed(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string parentPath, ChartSeriesCollection imageStore, List<string> relationIds, Dictionary<string, object> imagePaths)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		if (parentPath == null)
		{
			throw new ArgumentNullException("parentPath");
		}
		if (imageStore == null)
		{
			throw new ArgumentNullException("cellRangesManager");
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException("relationIds");
		}
		if (reader.MoveToAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			string relationId = reader.Value;
			// The id is added to relationIds before the null check, so an id with no matching
			// relation is still recorded when the exception is raised.
			RelationEntry relation = relations[relationId];
			relationIds.Add(relationId);
			if (relation == null)
			{
				throw new XmlException("Relation is null!");
			}
			BlipReference imgReference = imageStore.GetBlipReference(relation, parentPath);
			// When the image store returns no reference, the shape keeps no picture or RelationId,
			// but the id stays in relationIds.
			if (imgReference != null)
			{
				Image image = imageStore.GetImage(imgReference.GetImagePath());
				shape.Picture = image;
				shape.RelationId = relationId;
				XlsWorkbook workbook = (XlsWorkbook)shape.Workbook;
				// BlipId is treated as one-based: BlipId 1 selects Pictures[0].
				BlipStoreEntryRecord blipRecord = workbook.ShapesData.Pictures[(int)shape.BlipId - 1];
				blipRecord.Label(imgReference.GetImagePath());
				// imagePaths is used as a set of image paths; the null value is a placeholder and
				// a repeated path just overwrites its entry.
				imagePaths[imgReference.GetImagePath()] = null;
			}
		}
		// The reader may still be on the embed attribute; returning to the element is needed
		// before testing IsEmptyElement.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// A blip written with separate start and end tags but nothing between them is handled like
		// an empty one.
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			reader.Skip();
			return;
		}
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.CreateWriter(memoryStream, System.Text.Encoding.UTF8);
		// Wrapping the children in a blip element makes the buffer a single-rooted document that
		// can be read back.
		xmlWriter.WriteStartElement("blip");
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Each WriteNode call copies one child node and advances the reader past it.
			xmlWriter.WriteNode(reader, false);
		}
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		shape.BlipSubNodesStream = memoryStream;
		// Rewinds the buffered copy so it can be scanned from the start without touching the
		// stream later readers rely on.
		shape.BlipSubNodesStream.Position = 0L;
		XmlReader blipReader = UtilityMethods.CreateReader(shape.BlipSubNodesStream);
		blipReader.Read();
		// Scans the copy node by node for extLst and stops at the first end tag it meets.
		while (blipReader.NodeType != XmlNodeType.EndElement)
		{
			if (blipReader.NodeType == XmlNodeType.Element && blipReader.LocalName == "extLst")
			{
				this.ReadPictureBody(blipReader, shape);
			}
			blipReader.Read();
		}
		// Moves the original reader past the blip end tag.
		reader.Skip();
	}

	/// <summary>
	/// Dispatches ext and cNvPr children and ignores others; unlike the other readers it stops on
	/// the extLst end tag without consuming it.
	/// </summary>
	private void ReadPictureBody(XmlReader reader, XlsBitmapShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (reader.LocalName != "extLst")
		{
			throw new XmlException("Unexpected content xml content!");
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == "ext")
				{
					this.ReadBitmapChildren(reader, shape);
				}
				else if (localName == "cNvPr")
				{
					this.ReadBitmapPicture(reader, shape);
				}
			}
			reader.Read();
		}
	}
}
