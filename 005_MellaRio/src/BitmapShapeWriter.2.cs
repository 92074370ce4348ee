/*
 * Writes a bitmap shape as drawing XML and registers its image in the drawing relations.
 * Deserialize checks that the shape is an XlsBitmapShape and gets a relation id from
 * SerializeImage. It then writes either a one-cell form (one anchor point plus an explicit size)
 * or a two-point form (top-left and bottom-right anchor points), each followed by a picture
 * element. A picture element holds, in this order: an optional macro attribute, the xfrm block,
 * the blipFill block and the spPr block. SerializeImage changes the holder's drawing relations, so
 * later calls for the same image target reuse the id it stored.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


internal class BitmapShapeWriter : ShapeDrawingWriter
{
	public override void Deserialize(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relataions)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

		// A null shape also fails this cast, so both null and non-bitmap shapes end in
		// ArgumentOutOfRangeException rather than ArgumentNullException.
		XlsBitmapShape bitMapShape = shape as XlsBitmapShape;
		if (bitMapShape == null)
			throw new ArgumentOutOfRangeException("shape");

		holder.GetParentHolder();
		// The relation id is resolved before any XML is written, and the same id feeds the picture
		// element in either branch below.
		string relationID = SerializeImage(holder, bitMapShape, relataions);
		string nameSpace;
		string tagName;

		bool isValidVML = shape.Worksheet is ChartPartsView;
		// True whenever the worksheet is not an XlsWorksheet, a null worksheet included. It
		// selects the VML image tag and namespace; an XlsWorksheet gets the Blip tag with a null
		// namespace.
		bool isXLSX = shape.Worksheet as XlsWorksheet == null;
		if (isXLSX)
		{
			tagName = ROElements.VMLImageData;
			nameSpace = tagName;
		}
		else
		{
			tagName = ROElements.Blip;
			nameSpace = null;
		}

		// The one-cell form applies only to ExcelPicture shapes that are not on a ChartPartsView
		// and have a client anchor reporting a one-cell anchor. It writes only the top-left point
		// and returns early, so the two-point form is not written as well.
		if (shape is ExcelPicture && !isValidVML && shape.ClientAnchor != null && shape.ClientAnchor.IsOneCellAnchor())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
			WriteAnchorPoint(writer, RecordTableEnumerator.b("", 5), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 5));

			writer.WriteStartElement(ROElements.Ext, RecordTableEnumerator.b("", 5));
			// The cast to int drops any fractional part of the converted size.
			int width = (int)UnitConverter.ConvertTo(shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString(ROAttributes.Cx, width.ToString());
			int height = (int)UnitConverter.ConvertTo(shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString(ROAttributes.Cy, height.ToString());
			writer.WriteEndElement();
			DeserializePicture(writer, bitMapShape, relationID, holder, nameSpace);

			writer.WriteEndElement();
			return;
		}

		writer.WriteStartElement(tagName, nameSpace);
		// The edit-as attribute is written only in the XlsWorksheet case.
		if (!isXLSX)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 5), GetEditAsValue(bitMapShape));
		WriteAnchorPoint(writer, RecordTableEnumerator.b("", 5), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, nameSpace);

		if (isXLSX && isValidVML)
		{
			// Clamps only when both flags hold. This changes the shape itself, so the clamped
			// values remain after writing: RightColumn 5000 becomes 4000, while 300 is left as is.
			shape.RightColumn = shape.RightColumn > 4000 ? 4000 : shape.RightColumn;
			shape.BottomRow = shape.BottomRow > 4000 ? 4000 : shape.BottomRow;
		}
		// Second anchor point, taken from the bottom-right corner after any clamping above.
		WriteAnchorPoint(writer, RecordTableEnumerator.b("", 5), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, nameSpace);
		DeserializePicture(writer, bitMapShape, relationID, holder, nameSpace);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Unlike the overload below, this one resolves the relation id itself through SerializeImage,
	/// picks the namespace from the worksheet type, does not check the id for emptiness and writes
	/// no ClientData element afterwards.
	/// </summary>
	internal void DeserializePicture(XmlWriter writer, XlsBitmapShape shape, WorksheetDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

		bool isNotWorksheet = shape.Worksheet as XlsWorksheet == null;
		string nameSpace;
		if (isNotWorksheet)
			nameSpace = RecordTableEnumerator.b("", 17);
		else
			nameSpace = RecordTableEnumerator.b("", 17);

		string relationId = SerializeImage(holder, shape, relations);
		writer.WriteStartElement(RecordTableEnumerator.b("", 17), nameSpace);
		string macro = shape.Macro;
		if (macro != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), macro);

		DeserializeXfrm(writer, shape, holder, nameSpace);
		DeserializeBlipFill(writer, shape, relationId, nameSpace);
		DeserializeShapeProperties(writer, shape, nameSpace);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Requires a non-empty relationId from the caller. The ClientData element is written after the
	/// picture element closes, and only when nameSpace equals the value compared below.
	/// </summary>
	internal void DeserializePicture(XmlWriter writer, XlsBitmapShape shape, string relationId, WorksheetDataHolder holder, string nameSpace)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		if (string.IsNullOrEmpty(relationId))
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));

		writer.WriteStartElement(RecordTableEnumerator.b("", 4), nameSpace);
		string macro = shape.Macro;
		if (macro != null)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), macro);

		DeserializeXfrm(writer, shape, holder, nameSpace);
		DeserializeBlipFill(writer, shape, relationId, nameSpace);
		DeserializeShapeProperties(writer, shape, nameSpace);
		writer.WriteEndElement();

		if (nameSpace == RecordTableEnumerator.b("", 4))
		{
			writer.WriteStartElement(ROElements.ClientData, RecordTableEnumerator.b("", 4));
			writer.WriteEndElement();
		}
	}

	private void DeserializeShapeProperties(XmlWriter writer, XlsBitmapShape shape, string tagName)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		if (shape == null)
			throw new ArgumentNullException("shape");

		// A stored shape-properties stream is replayed verbatim and the method returns, so none of
		// the computed spPr content is written.
		if (shape.ShapePropertiesStream != null)
		{
			AttributePairWriter.SerializeDrawingTag(writer, shape.ShapePropertiesStream, (string)null);
			return;
		}

		writer.WriteStartElement(ROElements.SpPr, tagName);
		if (shape.IsChild)
		{
			int left = shape.ChildAnchor.GetLeft();
			int top = shape.ChildAnchor.GetTop();
			// Child shapes take their extent from the child anchor: left 100 and right 400 give
			// width 300. Height works the same way from top and bottom.
			int width = shape.ChildAnchor.GetRight() - shape.ChildAnchor.GetLeft();
			int height = shape.ChildAnchor.GetBottom() - shape.ChildAnchor.GetTop();
			SerializeFrom(writer, SROElements.a_Off, SROElements.a_Ext, left, top, width, height, shape);
		}
		else
		{
			// Non-child shapes get these fixed offset and extent values regardless of their
			// anchors.
			SerializeFrom(writer, SROElements.a_Off, SROElements.a_Ext, 0, 1, 2076450, 1557338, shape);
		}
		// The connector type is written inside spPr, before the element closes.
		DeserializeConnectorType(writer, ExcelShapeType.Picture);

		writer.WriteEndElement();
	}

	private void DeserializeXfrm(XmlWriter writer, XlsBitmapShape shape, WorksheetDataHolder holder, string nameSpace)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

		writer.WriteStartElement(ROElements.Xfrm, nameSpace);
		// The base class output and the Off content must both go between the Xfrm start and end
		// tags, so their order here is fixed.
		base.Deserialize(writer, shape, holder, nameSpace);
		DeserializeOff(writer, shape, nameSpace);
		writer.WriteEndElement();
	}

	private void DeserializeOff(XmlWriter writer, XlsBitmapShape shape, string nameSpace)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

		// Writes an Off element wrapping an inner Off element whose Off attribute is empty.
		writer.WriteStartElement(ROElements.Off, nameSpace);
		writer.WriteStartElement(ROElements.Off, RecordTableEnumerator.b("", 5));
		writer.WriteAttributeString(ROElements.Off, string.Empty);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void DeserializeSourceRect(XmlWriter writer, XlsBitmapShape shape, string nameSpace)
	{
		int top = shape.CropTopOffset;
		int bottom = shape.CropBottomOffset;
		int left = shape.CropLeftOffset;
		int right = shape.CropRightOffset;

		// If no crop is set, no source-rect element is written at all.
		if (top == 0 && bottom == 0 && left == 0 && right == 0)
			return;

		writer.WriteStartElement(ROElements.SrcRect, nameSpace);
		// Only positive crops become attributes, so negative values are dropped. For example, top
		// 5000 with the rest 0 yields just t="5000", and left -10 with the rest 0 yields an
		// element with no attributes. Invariant culture keeps the digits free of culture
		// formatting.
		if (left > 0)
			writer.WriteAttributeString(ROAttributes.L, left.ToString(CultureInfo.InvariantCulture));
		if (top > 0)
			writer.WriteAttributeString(ROAttributes.T, top.ToString(CultureInfo.InvariantCulture));
		if (right > 0)
			writer.WriteAttributeString(ROAttributes.R, right.ToString(CultureInfo.InvariantCulture));
		if (bottom > 0)
			writer.WriteAttributeString(ROAttributes.B, bottom.ToString(CultureInfo.InvariantCulture));
		writer.WriteEndElement();
	}

	private void DeserializeBlipFill(XmlWriter writer, XlsBitmapShape shape, string relationId, string nameSpace)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (string.IsNullOrEmpty(relationId))
			throw new ArgumentOutOfRangeException("imageType");

		writer.WriteStartElement(SROElements.c_blipFill, nameSpace);
		writer.WriteStartElement(ROElements.Blip, SROElements.a_Blip);
		// The r:embed attribute ties the blip to the relation entry that SerializeImage
		// registered.
		writer.WriteAttributeString(SROElements.r_Embed, RecordTableEnumerator.b("", 17), relationId);
		// Stored blip sub-nodes take priority. The color-change block is written only when there
		// is no stream and both colors differ from Color.Empty.
		if (shape.BlipSubNodesStream != null)
		{
			AttributePairWriter.SerializeDrawingTag(writer, shape.BlipSubNodesStream, RecordTableEnumerator.b("", 17));
		}
		else if (shape.ColorFrom != System.Drawing.Color.Empty && shape.ColorTo != System.Drawing.Color.Empty)
		{
			DeserializeBlipFillFromColors(writer, shape);
		}
		writer.WriteEndElement();

		// A stored source-rect stream likewise replaces the crop values computed from the shape.
		if (shape.SourceRectStream != null)
			AttributePairWriter.SerializeDrawingTag(writer, shape.SourceRectStream, RecordTableEnumerator.b("", 17));
		else
			DeserializeSourceRect(writer, shape, RecordTableEnumerator.b("", 17));

		// Stretch with an empty fillRect goes last, after the blip and source rect, before
		// blipFill closes.
		writer.WriteStartElement(ROElements.Stretch, ROElements.Stretch);
		writer.WriteElementString(ROElements.FillRect, ROElements.FillRect, string.Empty);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void DeserializeBlipFillFromColors(XmlWriter writer, XlsBitmapShape shape)
	{
		writer.WriteStartElement(SROElements.a_ClrChange, SROElements.a_ClrChange);
		writer.WriteStartElement(SROElements.a_ClrFrom, SROElements.a_ClrFrom);
		writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		System.Drawing.Color color = (System.Drawing.Color)shape.ColorFrom;
		// ToArgb in lowercase hex, minus the first two alpha digits, gives RRGGBB: opaque red
		// 0xFFFF0000 gives "ffff0000", then "ff0000". This needs an alpha of at least 0x10 so that
		// the hex string has eight digits.
		string hexValue = color.ToArgb().ToString("x", CultureInfo.InvariantCulture).Substring(2);
		writer.WriteAttributeString(SROElements.a_Val, hexValue);
		writer.WriteEndElement();
		writer.WriteEndElement();

		writer.WriteStartElement(SROElements.a_ClrTo, SROElements.a_ClrTo);
		writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		color = (System.Drawing.Color)shape.ColorTo;
		hexValue = color.ToArgb().ToString("x", CultureInfo.InvariantCulture).Substring(2);
		writer.WriteAttributeString(SROElements.a_Val, hexValue);
		// This ext element is nested inside the ClrTo color element, before that element closes.
		writer.WriteStartElement(ROElements.Ext, SROElements.a_ext);
		// The Uri attribute receives ColorTo's alpha component A in decimal.
		writer.WriteAttributeString(ROElements.Uri, shape.ColorTo.A.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();

		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public string SerializeImage(WorksheetDataHolder holder, XlsBitmapShape shape, RelationsCollection relations)
	{
		if (holder == null)
			throw new ArgumentNullException("hostBook");
		if(shape == null)
			throw new ArgumentNullException("shape");

		RelationsCollection drawingRelations = holder.GetDrawingRelations();
		// BlipId is treated as one-based: BlipId 3 reads image item name index 2. The leading "/"
		// makes the path match targets that are already stored.
		string imagePath = "/" + holder.GetParentHolder().GetImageItemName((int)shape.BlipId - 1);
		// An existing relation with the same target is reused, so repeated writes of one image
		// share a single id.
		string relationID = drawingRelations.FindRelationByTarget(imagePath);
		if (relationID == null)
		{
			if (string.IsNullOrEmpty(shape.ImageRelationId))
			{
				relationID = drawingRelations.GenerateRelationId();
				drawingRelations[relationID] = new RelationEntry(imagePath, ROContentType.JPEG);
			}
			else
			{
				relationID = shape.ImageRelationId;
				int index;
				// Contains is checked first, so Substring runs only for ids already taken. The
				// number after the first three characters is bumped until the id is free: with
				// "rId4" and "rId5" taken, "rId4" ends as "rId6". A suffix that doesn't parse
				// stops the loop, and that id is used as is.
				while (drawingRelations.Contains(relationID) && int.TryParse(relationID.Substring(3), out index))
				{
					relationID = "rId" + (index + 1);
				}
				// Both paths register the new entry with ROContentType.JPEG.
				drawingRelations[relationID] = new RelationEntry(imagePath, ROContentType.JPEG);
			}
		}
		return relationID;
	}

	/// <summary>
	/// Always throws; this writer does not support the type-based overload.
	/// </summary>
	public override void Deserialize(XmlWriter writer, Type objectType)
	{
		throw new Exception("Argument exception: unconvertible parameter type");
	}
}
