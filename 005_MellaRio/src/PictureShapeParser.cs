/*
 * Turns a picture shape element from the drawing XML into a bitmap shape on its worksheet.
 * ParseShapeType only skips the element and returns an empty ExcelPicture. ParseShape then reads
 * the element's attributes onto a clone of that placeholder and walks its children. It passes
 * ImageData children to ParsePictureData, which loads the image through the relations and
 * registers the clone with the worksheet, and object children to ParseSpecialBitmap for anchoring
 * flags. Each parse method expects the reader on its own start tag and leaves it after the
 * matching end tag.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Represents a class for a parsing picture shape node to XlsShape.
/// </summary>
internal partial class PictureShapeParser : ShapeParser
{
	#region ShapeParser

	/// <summary>
	/// Parses the shape type.
	/// </summary>
	/// <param name="reader">The reader.</param>
	public override XlsShape ParseShapeType(XmlReader reader,
									ShapeCollectionBase shapeCollection)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (shapeCollection == null)
			throw new ArgumentNullException("shapeCollection");

		// The whole element and its subtree are skipped here, so attributes are read only in the
		// later ParseShape pass over the same node; the cast throws InvalidCastException if
		// AppImplementation is not an ExcelObjectFactory.
		reader.Skip();
		XlsBitmapShape bitmapShape = new ExcelPicture((ExcelObjectFactory)shapeCollection.AppImplementation, shapeCollection);
		return bitmapShape;
	}

	/// <summary>
	/// Parses the shape.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="shape">The shape.</param>
	public override bool ParseShape(XmlReader reader, XlsShape shape,
								   RelationsCollection relations, string txbxRelationId)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shape == null)
			throw new ArgumentNullException("shape");

		if (reader.LocalName != "")
			throw new XmlException("");

		string strShapeId = null;
		int shapeId = -1;

		// Both id lookups overwrite strShapeId, so the later attribute supplies the name, but a
		// numeric id from the first lookup is kept.
		if (reader.MoveToAttribute("", ""))
		{
			strShapeId = reader.Value;
			shapeId = ParseShapeId(strShapeId);
		}

		if (reader.MoveToAttribute(""))
		{
			strShapeId = reader.Value;
			if (shapeId == -1)
				shapeId = ParseShapeId(strShapeId);
		}

		// The caller's shape is left unchanged; the clone is not returned and reaches the
		// worksheet only through ParsePictureData.
		XlsBitmapShape bitmapShape = (XlsBitmapShape)shape.Clone(shape.Parent, null, null, false);
		bitmapShape.CopyFrom(shape);

		if (reader.MoveToAttribute(""))
			bitmapShape.HasBorder = reader.Value == "";

		if (reader.MoveToAttribute(""))
		{
			string style = reader.Value;
			ComboBoxShapeParser.ParseStyle(style, bitmapShape);
		}

		if (!string.IsNullOrEmpty(strShapeId))
			bitmapShape.SetName(strShapeId);

		// Moves from the attribute to the element's first child node; the loop below then runs
		// until this element's end tag.
		reader.Read();

		if (shapeId != -1)
			bitmapShape.ShapeId = shapeId;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "ImageData":
						ParsePictureData(reader, strShapeId, bitmapShape, relations, txbxRelationId);
						break;
					case "object":
						ParseSpecialBitmap(reader, bitmapShape);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			else
				reader.Read();
		}

		// Consumes the end tag so the caller's reader sits on the following sibling.
		reader.Read();
		return true;
	}

	private int ParseShapeId(string strShapeId)
	{
		// Returns -1 when the marker is missing or the text from two characters past its start
		// does not parse as an integer.
		int indexOfShapeNumber = strShapeId.IndexOf(@"_x0000_s");
		int shapeId = -1;
		if (indexOfShapeNumber >= 0)
		{
			string strNumber = strShapeId.Substring(indexOfShapeNumber + 2);
			int outId;
			if (int.TryParse(strNumber, out outId))
				shapeId = outId;
		}

		return shapeId;
	}

	/// <summary>
	/// Parses the special bitmap.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="bitmapShape">The bitmap shape.</param>
	private void ParseSpecialBitmap(XmlReader reader, XlsBitmapShape bitmapShape)
	{
		if (reader.LocalName != "object")
			throw new XmlException("");
		if (bitmapShape == null)
			throw new ArgumentNullException("bitmapShape");

		// Both flags default to true before any child is read, so they stay true unless a matching
		// child element turns them off.
		reader.Read();
		bitmapShape.IsMoveWithCell = true;
		bitmapShape.IsSizeWithCell = true;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "mmfpc_x":
						// Each flag holds the negation of what FinalCloseResizeMove reports for
						// the element.
						bitmapShape.IsMoveWithCell = !ShapeAttributeReader.FinalCloseResizeMove(reader, true);
						break;
					case "ResizeWithCell_x":
						bitmapShape.IsSizeWithCell = !ShapeAttributeReader.FinalCloseResizeMove(reader, true);
						break;
					case "rgoAnchorText_x":
						ParseAnchor(reader, bitmapShape);
						break;
					case "DDE":
						bitmapShape.IsDDE = true;
						// Read advances a single node, which moves past these flag elements when
						// they are empty.
						reader.Read();
						break;
					case "Camera":
						bitmapShape.IsCamera = true;
						reader.Read();
						break;
					case "":
						// ReadElementContentAsString consumes the whole element, so no extra Read
						// is needed.
						bitmapShape.RefRange = reader.ReadElementContentAsString();
						break;
					default:
						reader.Skip();
						break;
				}
			}
			else
				reader.Skip();
		}

		reader.Read();
	}

	/// <summary>
	/// Parses the picture data.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="shapeName">The shape name.</param>
	/// <param name="bitmap">The bitmap.</param>
	private void ParsePictureData(XmlReader reader, string shapeName, XlsBitmapShape bitmap,
								  RelationsCollection relations, string txbxRelationId)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (bitmap == null)
			throw new ArgumentNullException("bitmap");
		// A picture shape without an id attribute has an empty name, so any ImageData child makes
		// it throw here; txbxRelationId must also be non-empty, because it is the base path for
		// the relation target.
		if (shapeName == null || shapeName.Length == 0)
			throw new ArgumentOutOfRangeException("shapeName");
		if (txbxRelationId == null || txbxRelationId.Length == 0)
			throw new ArgumentOutOfRangeException("txbxRelationId");
		if (relations == null)
			throw new ArgumentNullException("relations");

		if (reader.LocalName != "ImageData")
			throw new XmlException("");

		if (reader.MoveToAttribute("", ""))
		{
			string relationId = reader.Value;
			RelationEntry relation = relations[relationId];
			// A relation id missing from the collection stops parsing with an XmlException instead
			// of leaving the shape without an image.
			if (relation == null)
				throw new XmlException("");

			XlsWorksheetBase worksheet = bitmap.Worksheet;
			string picturePath = ChartContext.CombinePath(txbxRelationId, relation.Target);
			Image image = worksheet.DataHolder.Archive.GetImage(picturePath);

			if (reader.MoveToAttribute("cropbottom"))
			{
				// The last character is removed before the integer conversion, and the result is
				// scaled by 3/2 with integer division: digits 7 give 7 * 3 / 2 = 10, digits 20
				// give 30.
				bitmap.CropBottomOffset = Convert.ToInt32(
					reader.Value.Substring(0, reader.Value.Length - 1));
				bitmap.CropBottomOffset = bitmap.CropBottomOffset * 3 / 2;
			}

			if (reader.MoveToAttribute("cropleft"))
			{
				bitmap.CropLeftOffset = Convert.ToInt32(
					reader.Value.Substring(0, reader.Value.Length - 1));
				bitmap.CropLeftOffset = bitmap.CropLeftOffset * 3 / 2;
			}

			if (reader.MoveToAttribute("cropright"))
			{
				bitmap.CropRightOffset = Convert.ToInt32(
					reader.Value.Substring(0, reader.Value.Length - 1));
				bitmap.CropRightOffset = bitmap.CropRightOffset * 3 / 2;
			}

			if (reader.MoveToAttribute("croptop"))
			{
				bitmap.CropTopOffset = Convert.ToInt32(
					reader.Value.Substring(0, reader.Value.Length - 1));
				bitmap.CropTopOffset = bitmap.CropTopOffset * 3 / 2;
			}

			// Header/footer pictures go to the worksheet's header/footer collection by name, and
			// other pictures go to the inner shapes with their picture set directly.
			if (bitmap.ParentShapes is XlsHeaderFooterShapeCollection)
			{
				worksheet.HeaderFooterShapes.AddShape(bitmap);
				worksheet.HeaderFooterShapes.SetPicture(shapeName, image, -1, false);
			}
			else
			{
				bitmap.Picture = image;

				worksheet.InnerShapes.Add(bitmap);

				XlsWorkbook workbook = (XlsWorkbook)bitmap.Workbook;
				// BlipId is treated as 1-based, so a BlipId of 1 reads Pictures[0], and the stored
				// path is kept as that entry's description.
				BlipStoreEntry picture = workbook.ShapesData.Pictures[(int)bitmap.BlipId - 1];
				picture.Description = picturePath;
			}
		}

		// Gain and blacklevel are read in every case, including when no relation attribute is
		// present, and they are copied as raw strings.
		reader.MoveToAttribute("");

		if (reader.MoveToAttribute("gain"))
			bitmap.Gain = reader.Value;

		if (reader.MoveToAttribute("blacklevel"))
			bitmap.Blacklevel = reader.Value;

		// Skip moves past the ImageData element, leaving the reader on the next node for
		// ParseShape's loop.
		reader.Skip();
	}

	#endregion
}
