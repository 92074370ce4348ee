/*
 * Writes spreadsheet drawing shapes and their DrawingML parts to an XmlWriter. Serialize wraps a
 * shape's stored XML in an anchor element. It writes a start cell position through
 * WriteCellAnchor, then either a size in EMU or an end cell position, and then copies the stored
 * XML, patching it in memory when a matching chart element is found. The protected helpers write
 * non-visual properties, the transform, the shadow effect and the line format. They take drawing
 * ids and relationship ids from the WorksheetDataHolder, so ids grow across calls.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class DrawingShapeSerializer : ShapeSerializerBase
{
	/// <summary>
	/// Relative shapes are handed to WriteShapeContent. Otherwise nothing is written when the shape
	/// carries no XML data, so such a shape produces no element at all, not even an empty anchor.
	/// </summary>
	public override void Serialize(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape, WorksheetDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		Stream chartStream;
		ClientAnchorRecord clientAnchor;
		XmlDocument doc;
		XmlNodeList nodeList;
		int i;
		int j;
		int extent;
		bool found;
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (xlsShape == null)
		{
			throw new System.ArgumentNullException("xlsShape");
		}
		if (holder == null)
		{
			throw new System.ArgumentNullException("holder");
		}
		if (xlsShape.IsRelative)
		{
			WriteShapeContent(writer, xlsShape, holder, relations);
			return;
		}
		// An absent or zero-length stream returns before any element is started, so the writer is
		// left as it was.
		chartStream = xlsShape.XmlDataStream;
		if ((chartStream == null) || (chartStream.Length <= 0))
		{
			return;
		}
		clientAnchor = xlsShape.ClientAnchor;
		if (clientAnchor.IsLocked())
		{
			writer.WriteStartElement("", "urn:schemas-microsoft-com:office:drawing");
		}
		else
		{
			writer.WriteStartElement("", "urn:schemas-microsoft-com:office:drawing");
		}
		WriteCellAnchor(writer, "", xlsShape.LeftColumn, xlsShape.LeftColumnOffset, xlsShape.TopRow, xlsShape.TopRowOffset, xlsShape.Worksheet, "urn:schemas-microsoft-com:office:drawing");
		// A locked anchor stores a size instead of an end cell. Width and height are converted
		// from pixels to EMU and truncated to int, so the shape keeps its size whatever the cells
		// under it do.
		if (clientAnchor.IsLocked())
		{
			writer.WriteStartElement("", "urn:schemas-microsoft-com:office:drawing");
			extent = (int)UnitConverter.ConvertFromPixel(xlsShape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString("", extent.ToString());
			extent = (int)UnitConverter.ConvertFromPixel(xlsShape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString("", extent.ToString());
			writer.WriteEndElement();
		}
		else
		{
			// Unlocked anchors get an end cell position, built the same way as the start one.
			WriteCellAnchor(writer, "", xlsShape.RightColumn, xlsShape.RightColumnOffset, xlsShape.BottomRow, xlsShape.BottomRowOffset, xlsShape.Worksheet, "urn:schemas-microsoft-com:office:drawing");
		}
		XmlReader chartReader;
		// Rewinding makes the reader start at the beginning, whatever position the stream was left
		// at.
		chartStream.Position = 0L;
		chartReader = UtilityMethods.CreateReader(chartStream);
		found = false;
		doc = new XmlDocument();
		doc.Load(chartReader);
		// Scans every c:chart element for an r:id attribute equal to the shape ID as text; a shape
		// with ID 5 matches r:id="5". On a match, one attribute of that element, picked by name in
		// the second loop, takes the shape name, and that loop stops at its first hit.
		nodeList = doc.GetElementsByTagName("c:chart");
		for (i = 0; i < nodeList.Count; i++)
		{
			if (nodeList[i].Attributes.Count <= 0)
			{
				continue;
			}
			for (j = 0; j < nodeList[i].Attributes.Count; j++)
			{
				if ((nodeList[i].Attributes[j].Name == "r:id") && (nodeList[i].Attributes[j].Value == xlsShape.ID.ToString()))
				{
					found = true;
				}
			}
			if (found)
			{
				for (j = 0; j < nodeList[i].Attributes.Count; j++)
				{
					if (nodeList[i].Attributes[j].Name == "")
					{
						nodeList[i].Attributes[j].Value = xlsShape.Name;
						break;
					}
				}
			}
		}
		// The edited document is saved to memory and read again, so the changed attribute values
		// reach the output.
		MemoryStream shapeStream;
		XmlReader shapeReader;
		shapeStream = new MemoryStream();
		doc.Save(shapeStream);
		shapeStream.Position = 0L;
		shapeReader = UtilityMethods.CreateReader(shapeStream);
		// Only a match uses the edited copy. Otherwise the original stream is copied unchanged,
		// with all whitespace kept.
		if ((shapeReader != null) && found)
		{
			writer.WriteNode(shapeReader, false);
		}
		else
		{
			chartStream.Position = 0L;
			shapeReader = UtilityMethods.CreateReader(chartStream);
			(shapeReader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
			writer.WriteNode(shapeReader, false);
		}
		// The empty client data element ends the anchor content before the outer element is
		// closed.
		writer.WriteElementString("xdr:clientData", "urn:schemas-microsoft-com:office:drawing", string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an anchor with start and end cell positions and copies the shape's XML as it is, with
	/// no lookup or renaming. Nothing is written when the stream is null or empty.
	/// </summary>
	public void WriteShapeContent(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape, WorksheetDataHolder holder, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		string drawingNamespace;
		Stream chartStream;
		XmlReader subReader;
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (xlsShape == null)
		{
			throw new System.ArgumentNullException("xlsShape");
		}
		if (holder == null)
		{
			throw new System.ArgumentNullException("holder");
		}
		chartStream = xlsShape.XmlDataStream;
		if ((chartStream != null) && (chartStream.Length > 0))
		{
			drawingNamespace = "urn:schemas-microsoft-com:office:drawing";
			writer.WriteStartElement("", drawingNamespace);
			WriteCellAnchor(writer, "", xlsShape.LeftColumn, xlsShape.LeftColumnOffset, xlsShape.TopRow, xlsShape.TopRowOffset, xlsShape.Worksheet, drawingNamespace);
			WriteCellAnchor(writer, "", xlsShape.RightColumn, xlsShape.RightColumnOffset, xlsShape.BottomRow, xlsShape.BottomRowOffset, xlsShape.Worksheet, drawingNamespace);
			// Rewinds so the whole stored XML is copied, even if the stream was read earlier.
			chartStream.Position = 0;
			subReader = UtilityMethods.CreateReader(chartStream);
			writer.WriteNode(subReader, false);
			writer.WriteElementString("xdr:clientData", "urn:schemas-microsoft-com:office:drawing", string.Empty);
			writer.WriteEndElement();
		}
	}

	public override void Serialize(XmlWriter writer, Type type)
	{
		throw new Exception("");
	}

	/// <summary>
	/// Picks one of three tags from the move and size flags, checked in order. A shape that does
	/// not move with cells takes the first, one that moves but does not resize takes the second,
	/// and only one that both moves and resizes takes the third.
	/// </summary>
	public static string GetRelativeAnchorTag(MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape)
	{
		string anchorTag;
		if (xlsShape == null)
		{
			throw new System.ArgumentNullException("xlsShape");
		}
		if (!xlsShape.IsMoveWithCell)
		{
			anchorTag = "";
		}
		else if (!xlsShape.IsSizeWithCell)
		{
			anchorTag = "";
		}
		else
		{
			anchorTag = "";
		}
		return anchorTag;
	}

	/// <summary>
	/// Requires a non-empty tag. An XlsWorksheet gets the pixel-based overload, which turns offsets
	/// into EMU using real column widths and row heights. Any other worksheet goes to the short
	/// overload, which receives column as its id and row as its offset argument.
	/// </summary>
	internal void WriteCellAnchor(XmlWriter writer, string tag, int column, int columnOffset, int row, int rowOffset, MellaRio.Core.Spreadsheet.XlsWorksheetBase worksheet, string namespace_)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (string.IsNullOrEmpty(tag))
		{
			throw new System.ArgumentOutOfRangeException("tag");
		}
		if (worksheet is MellaRio.Core.Spreadsheet.XlsWorksheet)
		{
			WriteRelativeShapePosition(writer, tag, column, columnOffset, row, rowOffset, worksheet, namespace_);
			return;
		}
		WriteRelativeShapePosition(writer, tag, column, row, namespace_);
	}

	/// <summary>
	/// Converts stored fractional offsets into EMU. The column offset is in 1024ths of the column
	/// width and the row offset in 256ths of the row height. A 64-pixel column with offset 512
	/// gives 32 pixels, and a 20-pixel row with offset 128 gives 10 pixels; each is then converted
	/// to EMU and rounded.
	/// </summary>
	private void WriteRelativeShapePosition(XmlWriter writer, string elemtag, int Columnid, int Columnoffset, int Rowid, int Rowoffset, MellaRio.Core.Spreadsheet.XlsWorksheetBase worksheet, string namespace_)
	{
		double horizontalOffset;
		double verticalOffset;
		if (worksheet == null)
		{
			throw new System.ArgumentNullException("worksheet");
		}
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (string.IsNullOrEmpty(elemtag))
		{
			throw new System.ArgumentOutOfRangeException("elemtag");
		}

		MellaRio.Core.Spreadsheet.XlsWorksheet worksheetContainer;
		int columnWidthPixels;
		int rowHeightPixels;
		worksheetContainer = worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
		horizontalOffset = 0;
		verticalOffset = 0;
		// Without a worksheet container the size falls back to 1 pixel, so the offset becomes a
		// fraction of a single pixel.
		if (worksheetContainer != null)
		{
			columnWidthPixels = worksheetContainer.GetColumnWidthPixels(Columnid);
		}
		else
		{
			columnWidthPixels = 1;
		}
		horizontalOffset = columnWidthPixels;
		// The 1024d divisor forces floating-point division; an int division would drop fractions
		// such as 300/1024.
		horizontalOffset = horizontalOffset * Columnoffset / 1024d;
		horizontalOffset = System.Math.Round(UnitConverter.ConvertFromPixel(horizontalOffset, MeasureUnits.EMU));
		// The decrement comes after the width lookup, so the width is read for the incoming index
		// while the written index is one lower: column 3 is measured and written as 2. Rows follow
		// the same order below.
		Columnid -= 1;
		if (worksheetContainer != null)
		{
			rowHeightPixels = worksheetContainer.GetRowHeightPixels(Rowid);
		}
		else
		{
			rowHeightPixels = 1;
		}
		verticalOffset = rowHeightPixels;
		verticalOffset = verticalOffset * Rowoffset / 256d;
		verticalOffset = System.Math.Round(UnitConverter.ConvertFromPixel(verticalOffset, MeasureUnits.EMU));
		Rowid -= 1;
		// Writes four child elements under the given tag and namespace. Offsets are cast to int
		// after rounding, so no fractional EMU appear.
		writer.WriteStartElement(elemtag, namespace_);
		writer.WriteElementString("colid", namespace_, Columnid.ToString());
		writer.WriteElementString("coloffset", namespace_, ((int)(horizontalOffset)).ToString());
		writer.WriteElementString("rowid", namespace_, Rowid.ToString());
		writer.WriteElementString("rowoffset", namespace_, ((int)(verticalOffset)).ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes column data only. Both the id and the offset go through FormatOffset, so each is
	/// divided by 4000: an id of 8000 becomes "2" and an offset of 2000 becomes "0.5". The last
	/// parameter is used as the namespace.
	/// </summary>
	private void WriteRelativeShapePosition(XmlWriter writer, string tagName, int columnId, int columnOffset, string tag)
	{
		string offset;
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (string.IsNullOrEmpty(tagName))
		{
			throw new System.ArgumentOutOfRangeException("tagName");
		}
		writer.WriteStartElement(tagName, tag);
		writer.WriteElementString("xdr:col", tag, FormatOffset(columnId));
		offset = FormatOffset(columnOffset);
		writer.WriteElementString("xdr:colOff", tag, offset);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Casts to double before dividing so fractions survive: 1000 gives 0.25, not 0. XmlConvert
	/// formats with the invariant culture, so the decimal separator is always a period.
	/// </summary>
	private string FormatOffset(int offset)
	{
		return System.Xml.XmlConvert.ToString((double)offset / 4000);
	}

	/// <summary>
	/// Writes an element holding a:off and a:ext children. The last two arguments go straight into
	/// cx and cy, so callers must pass sizes, not end coordinates.
	/// </summary>
	public static void WriteOffset(XmlWriter writer, string namespace_, string drawingNamespace, int fromX, int fromY, int toX, int toY)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		writer.WriteStartElement("", namespace_);
		writer.WriteStartElement("a:off", drawingNamespace);
		writer.WriteAttributeString("x", fromX.ToString());
		writer.WriteAttributeString("y", fromY.ToString());
		writer.WriteEndElement();
		writer.WriteStartElement("a:ext", drawingNamespace);
		writer.WriteAttributeString("cx", toX.ToString());
		writer.WriteAttributeString("cy", toY.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Adds rotation and flip attributes to the layout of the public overload; they are written
	/// before the children, since XmlWriter takes attributes only before child content. Rotation is
	/// written in 60000ths of a degree, so 45 becomes 2700000, and flips appear only when set.
	/// shape must be a non-null XlsShape for the flip casts.
	/// </summary>
	internal static void WriteOffset(XmlWriter writer, string namespace_, string drawingNamespace, int x, int y, int width, int height, MellaRio.Core.IShape shape)
	{
		XlsShape xlsShape;
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		writer.WriteStartElement("", namespace_);
		if (shape.Rotation != 0)
			writer.WriteAttributeString("rot", (shape.Rotation * 60000).ToString());
		if (((XlsShape)shape).IsFlipH)
			writer.WriteAttributeString("flipH", "1");
		if (((XlsShape)shape).IsFlipV)
			writer.WriteAttributeString("flipV", "1");
		writer.WriteStartElement("a:off", drawingNamespace);
		writer.WriteAttributeString("x", x.ToString());
		writer.WriteAttributeString("y", y.ToString());
		writer.WriteEndElement();
		writer.WriteStartElement("a:ext", drawingNamespace);
		writer.WriteAttributeString("cx", width.ToString());
		writer.WriteAttributeString("cy", height.ToString());
		writer.WriteEndElement();
		xlsShape = shape as XlsShape;
		// With an anchor, a second off and ext pair follows, taken from the anchor. Its extents
		// are end minus start: from X 100 to X 350 gives cx 250.
		if ((xlsShape != null) && (xlsShape.Anchor != null))
		{
			writer.WriteStartElement("a:off", drawingNamespace);
			writer.WriteAttributeString("x", (xlsShape.Anchor.GetFromX()).ToString());
			writer.WriteAttributeString("y", (xlsShape.Anchor.GetFromY()).ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("a:ext", drawingNamespace);
			int toX = xlsShape.Anchor.GetToX() - xlsShape.Anchor.GetFromX();
			int toY = xlsShape.Anchor.GetToY() - xlsShape.Anchor.GetFromY();
			writer.WriteAttributeString("cx", toX.ToString());
			writer.WriteAttributeString("cy", toY.ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the cNvPr element. Every attribute is written before the optional hyperlink child and
	/// the raw preserved XML, since XmlWriter rejects attributes after child content.
	/// </summary>
	protected void SerializeNonVisualProperties(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape xlsShape, WorksheetDataHolder holder, string namespace_)
	{
		int nID;
		string shapeName;
		string description;
		string strImageRelation;
		string preservedXml;
		ChartSeriesCollection parentHolder;

		writer.WriteStartElement("xdr:cNvPr", namespace_);
		// A preset-geometry shape with a positive ID keeps it. Any other shape takes the next id
		// from the parent holder and stores it back: if the highest id so far is 7, this shape
		// gets 8 and the next one 9.
		if ((xlsShape.ID > 0) && (xlsShape is MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape))
		{
			nID = xlsShape.ID;
		}
		else
		{
			parentHolder = holder.GetParentHolder();
			nID = parentHolder.GetMaxDrawingId() + 1;
			parentHolder.SetMaxDrawingId(nID);
		}
		writer.WriteAttributeString("id", nID.ToString());

		shapeName = xlsShape.Name;
		// A null or empty name falls back to "Shape" plus the id, such as "Shape8".
		if (string.IsNullOrEmpty(shapeName))
			writer.WriteAttributeString("name", "Shape" + nID.ToString());
		else
			writer.WriteAttributeString("name", shapeName);

		description = xlsShape.AlternativeText;
		if (!string.IsNullOrEmpty(description))
			writer.WriteAttributeString("descr", description);

		if (!xlsShape.Visible)
			writer.WriteAttributeString("hidden", "1");

		// The hyperlink's relation is added to the holder's relation collection. The id that Add
		// returns is written as r:id in the relationships namespace.
		if (xlsShape.IsHyperlink)
		{
			writer.WriteStartElement("a:hlinkClick", "http://schemas.openxmlformats.org/drawingml/2006/main");
			strImageRelation = holder.GetRelations().Add(xlsShape.ImageRelation);
			writer.WriteAttributeString("r:id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", strImageRelation);
			writer.WriteEndElement();
		}

		// Preserved XML is written raw, with no escaping or checks, so it must already be
		// well-formed for this position.
		if ((xlsShape.PreservedElements != null) && xlsShape.PreservedElements.TryGetValue("", out preservedXml))
		{
			writer.WriteRaw(preservedXml);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an a:xfrm element with one empty child. For ovals the DrawingML prefix is also
	/// declared explicitly on the element.
	/// </summary>
	protected void SerializeSlideTransform(XmlWriter writer, ExcelShapeType type)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		writer.WriteStartElement("a:xfrm", "http://schemas.openxmlformats.org/drawingml/2006/main");
		if (type == ExcelShapeType.Oval)
		{
			writer.WriteAttributeString("xmlns:a", "http://schemas.openxmlformats.org/drawingml/2006/main");
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes an effect list holding one outer shadow, with blur, distance and angle copied as they
	/// are. Three elements are opened here (effect list, shadow, preset colour) and closed at the
	/// end in reverse order.
	/// </summary>
	protected void SerializePrstGeom(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape shape)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		writer.WriteStartElement("a:effectLst", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteStartElement("a:outerShdw", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("blurRad", shape.Shadow.Blur.ToString());
		writer.WriteAttributeString("dist", shape.Shadow.Distance.ToString());
		writer.WriteAttributeString("dir", shape.Shadow.Angle.ToString());
		// Scale is written only when it is positive and not 100000, which is 100 percent in
		// DrawingML thousandths of a percent. So 50000 writes half size on both axes, while 0 and
		// 100000 leave scale out.
		if ((shape.Shadow.Size > 0) && (shape.Shadow.Size != 100000))
		{
			writer.WriteAttributeString("sx", shape.Shadow.Size.ToString());
			writer.WriteAttributeString("sy", shape.Shadow.Size.ToString());
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteAttributeString("", "");
		writer.WriteStartElement("a:prstClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		System.Drawing.Color shadowColor;
		shadowColor = shape.Shadow.Color;
		// For a colour built from ARGB values, Color.Name is eight lowercase hex digits. Dropping
		// the first two removes alpha, so "ff4080c0" becomes "4080C0".
		writer.WriteAttributeString("val", shadowColor.Name.Substring(2).ToUpper().ToString());
		// An alpha child is written only above 1000; lower transparency values write no alpha
		// element.
		if (shape.Shadow.Transparency > 1000)
		{
			writer.WriteStartElement("a:alpha", "http://schemas.openxmlformats.org/drawingml/2006/main");
			writer.WriteAttributeString("val", shape.Shadow.Transparency.ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the fill first, then the outline, and writes the fill only when the shape has one. A
	/// NoFill type gives an empty a:noFill; anything else goes through FillSerializer with the book
	/// and relations, and Fill must be a ShapeFill for the cast.
	/// </summary>
	protected void SerializeLine(XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, ChartSeriesCollection book, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (shape.HasFill)
		{
			if (shape.Fill.FillType != MellaRio.ShapeFillType.NoFill)
			{
				ShapeFill fill;
				fill = (ShapeFill)shape.Fill;
				FillSerializer.SerializeFill(writer, fill, book, relations);
			}
			else
			{
				writer.WriteStartElement("a:noFill", "http://schemas.openxmlformats.org/drawingml/2006/main");
				writer.WriteEndElement();
			}
		}
		// Line and straight-connector presets get an outline even without a visible line format.
		// Other shapes need HasLineFormat and a visible Line. The workbook is taken from book and
		// cast to IWorkbook.
		if ((shape.prstGomShapeType == MellaRio.PrstGeomShapeType.Line) || (shape.HasLineFormat && shape.Line.Visible) || (shape.prstGomShapeType == MellaRio.PrstGeomShapeType.StraightConnector1))
		{
			MellaRio.Core.IShapeLineFormat line;
			line = shape.Line;
			SerializeLine(writer, line, (IWorkbook)book.GetWorkbook());
		}
	}

	/// <summary>
	/// Writes one a:ln element with width, compound style, fill, dash and arrowhead parts.
	/// </summary>
	protected void SerializeLine(XmlWriter writer, MellaRio.Core.IShapeLineFormat line, IWorkbook book)
	{
		string val;
		double weight;
		MellaRio.ShapeDashLineStyleType dashStyle;
		MellaRio.XLSXShapeLineStyle lineStyle;
		MellaRio.ShapeArrowStyleType beginArrowStyle;
		MellaRio.ShapeArrowWidthType beginArrowWidth;
		MellaRio.ShapeArrowLengthType beginArrowLength;
		MellaRio.ShapeArrowStyleType endArrowStyle;
		MellaRio.ShapeArrowWidthType endArrowWidth;
		MellaRio.ShapeArrowLengthType endArrowLength;

		writer.WriteStartElement("a:ln", "http://schemas.openxmlformats.org/drawingml/2006/main");

		// Weight is in points, and the DrawingML width is in EMU at 12700 per point: 0.75 pt gives
		// 9525 and 2 pt gives 25400, cast to int after multiplying.
		if (line.Weight != 0)
		{
			weight = line.Weight * 12700;
			writer.WriteAttributeString("w", ((int)(weight)).ToString());
		}
		else
		{
			// A zero weight is written as it is and is followed at once by an empty head-end
			// child.
			writer.WriteAttributeString("w", line.Weight.ToString());
			writer.WriteStartElement("a:headEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
			writer.WriteEndElement();
		}

		// Style is cast to the XLSX style enum and its member name is written as the cmpd value,
		// so member names must equal the format's tokens. The single style is left out as the
		// default.
		lineStyle = (MellaRio.XLSXShapeLineStyle)line.Style;
		if (lineStyle != XLSXShapeLineStyle.sng)
		{
			val = lineStyle.ToString();
			writer.WriteAttributeString("cmpd", val);
		}

		// Fill is written only for a positive weight on a line format without NoFill, and line
		// must be an XlsShapeLineFormat for the cast. The alpha passed is one minus transparency,
		// so a transparency of 0.25 gives 0.75.
		if ((line.Weight > 0) && !((MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat)line).NoFill)
		{
			FillSerializer.SerializeFill(writer, (OColor)line.ForeColor, false, book, 1 - line.Transparency);
		}

		dashStyle = line.DashStyle;
		// A zero dash style writes no prstDash element; an unlisted nonzero value writes the
		// element without val.
		if ((int)dashStyle != 0)
		{
			writer.WriteStartElement("a:prstDash", "http://schemas.openxmlformats.org/drawingml/2006/main");
			switch (dashStyle)
			{
				case ShapeDashLineStyleType.Solid:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.DottedRound:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.Dotted:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.Dashed:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.MediumDashed:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.DashDot:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.MediumDashDot:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
				case ShapeDashLineStyleType.DashDotDot:
				{
					writer.WriteAttributeString("val", string.Empty);
					break;
				}
			}
			writer.WriteEndElement();
		}

		// The head arrow is written only for a nonzero style. Type, w and len are each added only
		// for listed members, so a default case leaves that attribute out.
		if ((int)line.BeginArrowHeadStyle != 0)
		{
			writer.WriteStartElement("a:headEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
			beginArrowStyle = line.BeginArrowHeadStyle;
			switch (beginArrowStyle)
			{
				case ShapeArrowStyleType.LineNoArrow:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrow:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowStealth:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowDiamond:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowOval:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowOpen:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			beginArrowWidth = line.BeginArrowheadWidth;
			switch (beginArrowWidth)
			{
				case ShapeArrowWidthType.ArrowHeadNarrow:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				case ShapeArrowWidthType.ArrowHeadMedium:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				case ShapeArrowWidthType.ArrowHeadWide:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			beginArrowLength = line.BeginArrowheadLength;
			switch (beginArrowLength)
			{
				case ShapeArrowLengthType.ArrowHeadShort:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				case ShapeArrowLengthType.ArrowHeadMedium:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				case ShapeArrowLengthType.ArrowHeadLong:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			writer.WriteEndElement();
		}

		// The tail arrow follows the same rules as the head, reading the end properties instead.
		if ((int)line.EndArrowHeadStyle != 0)
		{
			writer.WriteStartElement("a:tailEnd", "http://schemas.openxmlformats.org/drawingml/2006/main");
			endArrowStyle = line.EndArrowHeadStyle;
			switch (endArrowStyle)
			{
				case ShapeArrowStyleType.LineNoArrow:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrow:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowStealth:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowDiamond:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowOval:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				case ShapeArrowStyleType.LineArrowOpen:
				{
					writer.WriteAttributeString("type", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			endArrowWidth = line.EndArrowheadWidth;
			switch (endArrowWidth)
			{
				case ShapeArrowWidthType.ArrowHeadNarrow:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				case ShapeArrowWidthType.ArrowHeadMedium:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				case ShapeArrowWidthType.ArrowHeadWide:
				{
					writer.WriteAttributeString("w", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			endArrowLength = line.EndArrowheadLength;
			switch (endArrowLength)
			{
				case ShapeArrowLengthType.ArrowHeadShort:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				case ShapeArrowLengthType.ArrowHeadMedium:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				case ShapeArrowLengthType.ArrowHeadLong:
				{
					writer.WriteAttributeString("len", string.Empty);
					break;
				}
				default:
				{
					break;
				}
			}
			writer.WriteEndElement();
		}
		// Closes a:ln once all its attributes and children are written.
		writer.WriteEndElement();
	}
}
