/*
 * Turns a spreadsheet shape into drawing XML: an anchor element holding cell markers, followed by
 * the shape's own XML, which is copied from a stream the shape already holds. Serialize picks the
 * anchor form and hands relative shapes to WriteShapeBody. WriteCellMarker writes each corner
 * either from worksheet pixel sizes or as scaled relative values. The other helpers write
 * transforms, non-visual properties, locks, fills and lines. WriteNonVisualProperties takes its
 * ids from a counter in the holder's cache, so each call uses up the next id.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.IO;
using System.Xml;

internal class DrawingShapeWriter : ShapeXmlWriterBase
{
	public override void Serialize(XmlWriter writer, XlsShape shape, ChartDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		if (holder == null)
		{
			throw new ArgumentNullException("");
		}
		// Relative shapes always get two cell markers, whatever the anchor says.
		if (shape.IsRelative)
		{
			WriteShapeBody(writer, shape, holder, relations);
			return;
		}
		Stream stream = shape.XmlDataStream;
		// A shape with no stored XML, or an empty stream, writes nothing at all, not even an
		// anchor element.
		if (stream == null || stream.Length <= 0)
		{
			return;
		}
		AnchorInfo anchor = shape.ClientAnchor;
		// The result of anchor.alyc() picks both the opening element here and, below, whether the
		// far corner is a width and height or a second cell marker.
		if (anchor.alyc())
		{
			writer.WriteStartElement("", "");
		}
		else
		{
			writer.WriteStartElement("", "");
		}
		WriteCellMarker(writer, "", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "");
		if (anchor.alyc())
		{
			writer.WriteStartElement("", "");
			// Width and height go through UnitConverter.alpw with MeasureUnits.EMU and are then
			// cut to int, so any fraction is dropped.
			int width = (int)UnitConverter.alpw(shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString("", width.ToString());
			int height = (int)UnitConverter.alpw(shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString("", height.ToString());
			writer.WriteEndElement();
		}
		else
		{
			WriteCellMarker(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, "");
		}
		// The stream is rewound because earlier reads may have left its position at the end, and
		// then the reader would copy nothing.
		stream.Position = 0L;
		XmlReader node = UtilityMethods.cjq(stream);
		// Passing false copies the stored nodes without adding default attributes.
		writer.WriteNode(node, false);
		// The anchor's closing parts (this empty element and the end tag) come only after the
		// copied shape XML.
		writer.WriteElementString("", "", string.Empty);
		writer.WriteEndElement();
	}

	public void WriteShapeBody(XmlWriter writer, XlsShape shape, ChartDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		if (holder == null)
		{
			throw new ArgumentNullException("");
		}
		Stream xmlDataStream = shape.XmlDataStream;
		// As in Serialize, an empty or missing stream means nothing is written.
		if (xmlDataStream == null || xmlDataStream.Length <= 0)
		{
			return;
		}
		string localName = "";
		AnchorInfo clientAnchor = shape.ClientAnchor;
		writer.WriteStartElement("", localName);
		WriteCellMarker(writer, "", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, localName);
		WriteCellMarker(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, localName);
		xmlDataStream.Position = 0L;
		XmlReader node = UtilityMethods.cjq(xmlDataStream);
		writer.WriteNode(node, false);
		writer.WriteElementString("", "", string.Empty);
		writer.WriteEndElement();
	}

	public override void Serialize(XmlWriter writer, Type type)
	{
		throw new Exception("");
	}

	public static string GetAnchorEditMode(XlsShape shape)
	{
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		string result;
		// Three cases, checked in order: not moving with cells; moving but not sizing; moving and
		// sizing.
		if (!shape.IsMoveWithCell)
		{
			result = "";
		}
		else if (!shape.IsSizeWithCell)
		{
			result = "";
		}
		else
		{
			result = "";
		}
		return result;
	}

	internal void WriteCellMarker(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (elementName == null || elementName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		// Only an XlsWorksheet uses pixel sizes and offsets. Any other sheet gets a relative
		// marker, and its offsets are ignored.
		if (sheet is XlsWorksheet)
		{
			WriteWorksheetMarker(writer, elementName, column, columnOffset, row, rowOffset, sheet, ns);
			return;
		}
		WriteRelativeMarker(writer, elementName, column, row, ns);
	}

	private void WriteWorksheetMarker(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException("");
		}
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (elementName == null || elementName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		XlsWorksheet worksheet = sheet as XlsWorksheet;
		double columnOffsetEmu = 0.0;
		double rowOffsetEmu = 0.0;
		int columnWidth;
		if (worksheet != null)
		{
			// The pixel width is looked up before the column is decremented below, so it uses the
			// caller's numbering.
			columnWidth = worksheet.GetColumnWidthPixels(column);
		}
		else
		{
			columnWidth = 1;
		}
		columnOffsetEmu = columnWidth;
		// The column offset is a share out of 1024 of the column's pixel width. For example, width
		// 64 and offset 512 give 64 * 512 / 1024 = 32 before conversion.
		columnOffsetEmu = columnOffsetEmu * columnOffset / 1024.0;
		columnOffsetEmu = Math.Round(UnitConverter.alpw(columnOffsetEmu, MeasureUnits.EMU));
		// The written index is one lower than the one passed in, so column 3 is written as 2. The
		// row is handled the same way below.
		column--;
		int rowHeight;
		if (worksheet != null)
		{
			rowHeight = worksheet.GetRowHeightPixels(row);
		}
		else
		{
			rowHeight = 1;
		}
		rowOffsetEmu = rowHeight;
		// The row offset is a share out of 256 of the row height. For example, height 20 and
		// offset 128 give 10 before conversion.
		rowOffsetEmu = rowOffsetEmu * rowOffset / 256.0;
		rowOffsetEmu = Math.Round(UnitConverter.alpw(rowOffsetEmu, MeasureUnits.EMU));
		row--;
		writer.WriteStartElement(elementName, ns);
		writer.WriteElementString("", ns, column.ToString());
		// The offsets were rounded above, so this cast only removes the fraction part of an
		// integer value.
		writer.WriteElementString("", ns, ((int)columnOffsetEmu).ToString());
		writer.WriteElementString("", ns, row.ToString());
		writer.WriteElementString("", ns, ((int)rowOffsetEmu).ToString());
		writer.WriteEndElement();
	}

	private void WriteRelativeMarker(XmlWriter writer, string elementName, int x, int y, string ns)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (elementName == null || elementName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		writer.WriteStartElement(elementName, ns);
		string text = ToRelativeValue(x);
		writer.WriteElementString("", ns, text);
		text = ToRelativeValue(y);
		writer.WriteElementString("", ns, text);
		writer.WriteEndElement();
	}

	private string ToRelativeValue(int value)
	{
		// The value is divided by 1000 and written in invariant XML form, so 2500 is written as
		// 2.5.
		return XmlConvert.ToString(value / 1000.0);
	}

	public static void WriteTransform(XmlWriter writer, string elementName, string childName, int left, int top, int width, int height)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("", elementName);
		// The same child name is written twice. The first child carries left and top, and the
		// second carries width and height.
		writer.WriteStartElement("", childName);
		writer.WriteAttributeString("", left.ToString());
		writer.WriteAttributeString("", top.ToString());
		writer.WriteEndElement();
		writer.WriteStartElement("", childName);
		writer.WriteAttributeString("", width.ToString());
		writer.WriteAttributeString("", height.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteTransform(XmlWriter writer, string elementName, string childName, int left, int top, int width, int height, IShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("", elementName);
		// Rotation is written only when it is non-zero, scaled by 60000, so 45 becomes 2700000.
		// This overload reads shape without a null check.
		if (shape.Rotation != 0)
		{
			int rotation = shape.Rotation * 60000;
			writer.WriteAttributeString("", rotation.ToString());
		}
		writer.WriteStartElement("", childName);
		writer.WriteAttributeString("", left.ToString());
		writer.WriteAttributeString("", top.ToString());
		writer.WriteEndElement();
		writer.WriteStartElement("", childName);
		writer.WriteAttributeString("", width.ToString());
		writer.WriteAttributeString("", height.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape, ChartDataHolder holder, string elementName)
	{
		writer.WriteStartElement("", elementName);
		ChartDataCache cache = holder.aqsi();
		// The cache holds the last id it handed out. The next id is stored back at once, so two
		// calls never get the same id.
		int id = cache.mzb() + 1;
		cache.mzc(id);
		writer.WriteAttributeString("", id.ToString());
		string name = shape.Name;
		if (name != null && name.Length > 0)
		{
			writer.WriteAttributeString("", name);
		}
		else
		{
			// A shape without a name gets a name built from its new id.
			writer.WriteAttributeString("", "" + id.ToString());
		}
		string alternativeText = shape.AlternativeText;
		if (alternativeText != null && alternativeText.Length > 0)
		{
			writer.WriteAttributeString("", alternativeText);
		}
		if (!shape.Visible)
		{
			writer.WriteAttributeString("", "");
		}
		if (shape.IsHyperlink)
		{
			writer.WriteStartElement("", "");
			// The relation id comes from adding the shape's ImageRelation to the holder's relation
			// set.
			string relationId = holder.aqsq().Add(shape.ImageRelation);
			writer.WriteAttributeString("", "", relationId);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	protected void WriteLockElement(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", "");
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	protected void WriteShapeProperties(XmlWriter writer, XlsShape shape, ChartDataCache cache, RelationsCollection relations)
	{
		if (shape.HasFill)
		{
			// The fill is cast to ShapeFill, so any other IShapeFill type would throw here.
			ShapeFill fill = (ShapeFill)shape.Fill;
			FillWriter.ajqv(writer, fill, cache, relations);
		}
		if (shape.HasLineFormat)
		{
			IShapeLineFormat line = shape.Line;
			WriteLine(writer, line, (IWorkbook)cache.myo());
		}
	}

	protected void WriteLine(XmlWriter writer, IShapeLineFormat lineFormat, IWorkbook workbook)
	{
		writer.WriteStartElement("", "");
		// A zero weight is written as is, together with an extra empty child element. Any other
		// weight is multiplied by 12700 and cut to int, so 1.5 becomes 19050.
		if (lineFormat.Weight == 0.0)
		{
			double weight = lineFormat.Weight;
			writer.WriteAttributeString("", weight.ToString());
			writer.WriteStartElement("", "");
			writer.WriteEndElement();
		}
		else
		{
			int weightEmu = (int)(lineFormat.Weight * 12700.0);
			writer.WriteAttributeString("", weightEmu.ToString());
		}
		XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)lineFormat.Style;
		// The default style sng is left out, and other styles are written by their enum name.
		if (lineStyle != XLSXShapeLineStyle.sng)
		{
			writer.WriteAttributeString("", lineStyle.ToString());
		}
		// Colour is written only for a positive weight, with opacity equal to 1 minus the
		// transparency, so 0.25 gives 0.75.
		if (lineFormat.Weight > 0.0)
		{
			FillWriter.ajqv(writer, (OColor)lineFormat.ForeColor, false, workbook, 1.0 - lineFormat.Transparency);
		}
		writer.WriteEndElement();
	}
}
