/*
 * Turns worksheet shapes into spreadsheet-drawing XML. Write picks the anchor form, writes the
 * anchor points and then copies the shape's stored XML into the anchor, with the shape's current
 * name patched in. Shapes flagged IsRelative take WritePictureData instead, which always uses a
 * two-cell anchor. WriteAnchorPoint chooses cell-based or absolute coordinates by sheet type. The
 * protected and static helpers (non-visual properties, preset geometry, shadow, fill, line and
 * transform) write the DrawingML fragments inside a shape, and WriteNonVisualProperties can draw
 * fresh shape ids from the workbook serializer held by the ChartDataHolder.
 */
using System;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Writes worksheet shapes into drawing xml.
/// </summary>
internal class ShapeWriter : IShapeWriter
{
	/// <summary>
	/// Namespace URIs for the DrawingML main, spreadsheet-drawing and relationships schemas;
	/// anchors go in the spreadsheet-drawing namespace and fill, line and effect elements in the
	/// main one.
	/// </summary>
	private const string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
	private const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
	private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
	/// <summary>
	/// Qualified name, prefix included, because XmlDocument.GetElementsByTagName matches on Name;
	/// elements using a different prefix are not found.
	/// </summary>
	private const string ElementXdrCNvPr = "xdr:cNvPr";

	#region Write
	/// <summary>
	/// Writes a shape together with its anchor.
	/// </summary>
	/// <param name="writer">xml writer</param>
	/// <param name="shape">shape to write</param>
	/// <param name="holder">data holder of the drawing</param>
	/// <param name="relations">relations of the drawing</param>
	public override void Write(XmlWriter writer, XlsShape shape, ChartDataHolder holder, RelationsCollection relations)
	{
		// Attribute names looked up on the cNvPr elements of the stored shape XML.
		const string AttributeId = "id";
		const string AttributeName = "name";

		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (holder == null)
			throw new ArgumentNullException("holder");

		// IsRelative shapes go through WritePictureData, so they always get a twoCellAnchor
		// whatever the anchor state says.
		if (shape.IsRelative)
		{
			WritePictureData(writer, shape, holder, relations);
			return;
		}

		// With no stored XML, or an empty stream, nothing at all is written, not even the anchor
		// element.
		Stream xmlStream = shape.XmlDataStream;
		if (xmlStream == null || xmlStream.Length <= 0)
			return;

		AnchorState anchor = shape.ClientAnchor;
		// akon() is checked twice, here and before the extent: when true the anchor has a "from"
		// point plus an ext size; otherwise it has "from" and "to" points.
		if (anchor.akon())
			writer.WriteStartElement("oneCellAnchor", SpreadsheetDrawingNamespace);
		else
			writer.WriteStartElement("twoCellAnchor", SpreadsheetDrawingNamespace);

		WriteAnchorPoint(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, SpreadsheetDrawingNamespace);
		if (anchor.akon())
		{
			writer.WriteStartElement("ext", SpreadsheetDrawingNamespace);
			// Width and height go through UnitConverter.upy with MeasureUnits.EMU and are
			// truncated to int before being written as cx and cy.
			int size = (int)UnitConverter.upy((double)shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString("cx", size.ToString());
			size = (int)UnitConverter.upy((double)shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString("cy", size.ToString());
			writer.WriteEndElement();
		}
		else
		{
			WriteAnchorPoint(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, SpreadsheetDrawingNamespace);
		}

		// The stream is rewound because it may already have been read; the XmlDocument parse below
		// needs it from the start.
		xmlStream.Position = 0;
		XmlReader dataReader = UtilityMethods.bwe(xmlStream);
		XmlReader reader = null;
		bool found = false;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.Load(dataReader);
		// Finds every xdr:cNvPr element in the stored XML so the one whose id matches this shape
		// can have its name replaced with shape.Name.
		XmlNodeList nodeList = xmlDoc.GetElementsByTagName(ElementXdrCNvPr);

		for (int i = 0; i < nodeList.Count; i++)
		{
			XmlAttributeCollection attributes = nodeList[i].Attributes;
			if (attributes.Count <= 0)
				continue;

			for (int j = 0; j < attributes.Count; j++)
			{
				// The id attribute is compared as text against shape.ID.ToString(), so shape ID 7
				// matches only id="7", not "07".
				if (attributes[j].Name == AttributeId && attributes[j].Value == shape.ID.ToString())
					found = true;
			}

			if (!found)
				continue;

			// Only the first name attribute is replaced; if the element has none, nothing is
			// added.
			for (int k = 0; k < attributes.Count; k++)
			{
				if (attributes[k].Name == AttributeName)
				{
					attributes[k].Value = shape.Name;
					break;
				}
			}
		}

		// The edited document is saved to a memory stream and read back so that WriteNode can copy
		// it as a reader stream.
		using (MemoryStream stream = new MemoryStream())
		{
			xmlDoc.Save(stream);
			stream.Position = 0;
			reader = UtilityMethods.bwe(stream);

			// When no cNvPr matched, the edited copy is discarded and the original stream is
			// copied instead, rewound again and read with all whitespace kept.
			if (reader != null && found)
			{
				writer.WriteNode(reader, false);
			}
			else
			{
				xmlStream.Position = 0;
				reader = UtilityMethods.bwe(xmlStream);
				(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
				writer.WriteNode(reader, false);
			}
		}

		// An empty clientData element closes the anchor content before the anchor element itself
		// is ended.
		writer.WriteElementString("clientData", SpreadsheetDrawingNamespace, string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the stored shape data within a two cell anchor.
	/// </summary>
	public void WritePictureData(XmlWriter writer, XlsShape shape, ChartDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");
		if (holder == null)
			throw new ArgumentNullException("holder");

		// Same empty-stream rule as Write: no stored XML means no output. Unlike Write, the stored
		// XML is copied without any name patching.
		Stream xmlStream = shape.XmlDataStream;
		if (xmlStream == null || xmlStream.Length <= 0)
			return;

		string xdrNamespace = SpreadsheetDrawingNamespace;
		// Always a two-cell anchor with explicit "from" and "to" points, whatever the shape's
		// anchor state.
		writer.WriteStartElement("twoCellAnchor", xdrNamespace);
		WriteAnchorPoint(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, xdrNamespace);
		WriteAnchorPoint(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, xdrNamespace);

		xmlStream.Position = 0;
		XmlReader reader = UtilityMethods.bwe(xmlStream);
		writer.WriteNode(reader, false);

		writer.WriteElementString("clientData", xdrNamespace, string.Empty);
		writer.WriteEndElement();
	}

	public override void Write(XmlWriter writer, Type type)
	{
		throw new Exception("This method is not supported.");
	}
	#endregion

	#region Anchor
	/// <summary>
	/// Returns the edit mode of the anchor of a shape.
	/// </summary>
	public static string GetEditAs(XlsShape shape)
	{
		// Maps the two cell-tracking flags to an editAs value: not moving with cells gives
		// "absolute", moving but not sizing gives "oneCell", both give "twoCell". IsSizeWithCell
		// is checked only when IsMoveWithCell is true.
		if (shape == null)
			throw new ArgumentNullException("shape");

		if (!shape.IsMoveWithCell)
			return "absolute";
		if (!shape.IsSizeWithCell)
			return "oneCell";
		return "twoCell";
	}

	internal void WriteAnchorPoint(XmlWriter writer, string tagName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException("tagName");

		// Only XlsWorksheet sheets get cell-relative col/row anchors; any other sheet type,
		// including null, gets absolute x/y values derived from the column and row numbers.
		if (sheet is XlsWorksheet)
			WriteCellAnchorPoint(writer, tagName, column, columnOffset, row, rowOffset, sheet, ns);
		else
			WriteAbsoluteAnchorPoint(writer, tagName, column, row, ns);
	}

	private void WriteCellAnchorPoint(XmlWriter writer, string tagName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException("tagName");

		XlsWorksheet worksheet = sheet as XlsWorksheet;

		// The column offset is treated as a fraction of the column width in 1024ths. Example: a
		// 64-pixel column with offset 512 gives 64 * 512 / 1024 = 32 pixels, which is then passed
		// to UnitConverter.upy with EMU and rounded. A width of 1 is the fallback when the sheet
		// is not an XlsWorksheet.
		int columnWidth = worksheet != null ? worksheet.GetColumnWidthPixels(column) : 1;
		double offsetX = columnWidth;
		offsetX = offsetX * columnOffset / 1024d;
		offsetX = Math.Round(UnitConverter.upy(offsetX, MeasureUnits.EMU));
		// The pixel width is read for the incoming column number before it is decremented, so
		// column 3 uses column 3's width but is written as col 2.
		column--;

		// Row offsets use 256ths of the row height: a 20-pixel row with offset 128 gives 10 pixels
		// before conversion. The row is then decremented the same way as the column.
		int rowHeight = worksheet != null ? worksheet.GetRowHeightPixels(row) : 1;
		double offsetY = rowHeight;
		offsetY = offsetY * rowOffset / 256d;
		offsetY = Math.Round(UnitConverter.upy(offsetY, MeasureUnits.EMU));
		row--;

		writer.WriteStartElement(tagName, ns);
		writer.WriteElementString("col", ns, column.ToString());
		// Offsets were already rounded by Math.Round, so the int cast only drops the ".0".
		writer.WriteElementString("colOff", ns, ((int)offsetX).ToString());
		writer.WriteElementString("row", ns, row.ToString());
		writer.WriteElementString("rowOff", ns, ((int)offsetY).ToString());
		writer.WriteEndElement();
	}

	private void WriteAbsoluteAnchorPoint(XmlWriter writer, string tagName, int x, int y, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException("tagName");

		writer.WriteStartElement(tagName, ns);
		// The x and y values are the column and row arguments, scaled by ConvertToString.
		string value = ConvertToString(x);
		writer.WriteElementString("x", ns, value);
		value = ConvertToString(y);
		writer.WriteElementString("y", ns, value);
		writer.WriteEndElement();
	}

	private string ConvertToString(int i)
	{
		// Divides by 4000 and formats with XmlConvert, so output is culture-invariant: 8000
		// becomes "2" and 6000 becomes "1.5".
		return XmlConvert.ToString(i / 4000d);
	}
	#endregion

	#region Transform
	/// <summary>
	/// Writes offset and extent of a shape.
	/// </summary>
	public static void WriteTransform(XmlWriter writer, string transformNamespace, string ns, int x, int y, int cx, int cy)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// The xfrm element and its children can use different namespaces: transformNamespace for
		// xfrm, ns for off and ext. Values are written as given, with no unit conversion.
		writer.WriteStartElement("xfrm", transformNamespace);

		writer.WriteStartElement("off", ns);
		writer.WriteAttributeString("x", x.ToString());
		writer.WriteAttributeString("y", y.ToString());
		writer.WriteEndElement();

		writer.WriteStartElement("ext", ns);
		writer.WriteAttributeString("cx", cx.ToString());
		writer.WriteAttributeString("cy", cy.ToString());
		writer.WriteEndElement();

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes offset, extent, rotation and flipping of a shape.
	/// </summary>
	internal static void WriteTransform(XmlWriter writer, string transformNamespace, string ns, int x, int y, int cx, int cy, IShape shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.WriteStartElement("xfrm", transformNamespace);
		// Rotation is in whole degrees and is scaled by 60000 on output, so 45 becomes
		// rot="2700000". A rotation of 0 writes no rot attribute.
		if (shape.Rotation != 0)
		{
			int rotation = shape.Rotation * 60000;
			writer.WriteAttributeString("rot", rotation.ToString());
		}
		// The flip flags are read by casting shape straight to XlsShape, and each is written as
		// "1" only when set.
		if (((XlsShape)shape).IsFlipH)
			writer.WriteAttributeString("flipH", "1");
		if (((XlsShape)shape).IsFlipV)
			writer.WriteAttributeString("flipV", "1");

		writer.WriteStartElement("off", ns);
		writer.WriteAttributeString("x", x.ToString());
		writer.WriteAttributeString("y", y.ToString());
		writer.WriteEndElement();

		writer.WriteStartElement("ext", ns);
		writer.WriteAttributeString("cx", cx.ToString());
		writer.WriteAttributeString("cy", cy.ToString());
		writer.WriteEndElement();

		XlsShape xlsshape = shape as XlsShape;
		// When ebl is present, a second off/ext pair follows the shape's own. Its extent is the
		// difference of the ebl values: for example aypg() = 100 and aypi() = 400 give cx = 300.
		if (xlsshape != null && xlsshape.ebl != null)
		{
			writer.WriteStartElement("off", ns);
			int offx = xlsshape.ebl.aypg();
			int offy = xlsshape.ebl.ayph();
			writer.WriteAttributeString("x", offx.ToString());
			writer.WriteAttributeString("y", offy.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("ext", ns);
			int childCx = xlsshape.ebl.aypi() - xlsshape.ebl.aypg();
			int childCy = xlsshape.ebl.aypj() - xlsshape.ebl.ayph();
			writer.WriteAttributeString("cx", childCx.ToString());
			writer.WriteAttributeString("cy", childCy.ToString());
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}
	#endregion

	#region Shape properties
	/// <summary>
	/// Writes id, name, description, visibility and hyperlink of a shape.
	/// </summary>
	protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape, ChartDataHolder holder, string ns)
	{
		writer.WriteStartElement("cNvPr", ns);

		// A positive ID is reused only for XlsPrstGeomShape. Every other case takes the
		// serializer's akjj() value plus one and hands it back through akjk: if akjj() returns 4,
		// id 5 is written.
		int id = 0;
		if (shape.ID > 0 && shape is XlsPrstGeomShape)
		{
			id = shape.ID;
		}
		else
		{
			WorkbookSerializer serializer = holder.umg();
			id = serializer.akjj() + 1;
			serializer.akjk(id);
		}
		writer.WriteAttributeString("id", id.ToString());

		// An empty or null name falls back to "Shape" followed by the id, e.g. "Shape5".
		string strName = shape.Name;
		if (strName != null && strName.Length > 0)
			writer.WriteAttributeString("name", strName);
		else
			writer.WriteAttributeString("name", "Shape" + id.ToString());

		string description = shape.AlternativeText;
		if (description != null && description.Length > 0)
			writer.WriteAttributeString("descr", description);

		if (!shape.Visible)
			writer.WriteAttributeString("hidden", "1");

		// A hyperlinked shape adds its ImageRelation to the holder's relation collection and
		// refers to the returned relationship id as r:id on hlinkClick.
		if (shape.IsHyperlink)
		{
			writer.WriteStartElement("hlinkClick", DrawingNamespace);
			string relationId = holder.umo().Add(shape.ImageRelation);
			writer.WriteAttributeString("id", RelationshipsNamespace, relationId);
			writer.WriteEndElement();
		}

		string extension;
		// A stored "extLst" entry in ebm is written out verbatim as raw XML, so it must already be
		// well-formed markup.
		if (shape.ebm != null && shape.ebm.TryGetValue("extLst", out extension))
			writer.WriteRaw(extension);

		writer.WriteEndElement();
	}

	protected void WritePresetGeometry(XmlWriter writer, ExcelShapeType shapeType)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.WriteStartElement("prstGeom", DrawingNamespace);
		// Only Oval maps to "ellipse"; every other shape type is written as "rect". The empty
		// avLst is always emitted.
		if (shapeType == ExcelShapeType.Oval)
			writer.WriteAttributeString("prst", "ellipse");
		else
			writer.WriteAttributeString("prst", "rect");
		writer.WriteStartElement("avLst", DrawingNamespace);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Write Shadow for PrgGeom element
	/// </summary>
	/// <param name="writer">xml writer</param>
	/// <param name="shape">shape with the shadow</param>
	protected void WriteShadow(XmlWriter writer, XlsPrstGeomShape shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.WriteStartElement("effectLst", DrawingNamespace);
		writer.WriteStartElement("outerShdw", DrawingNamespace);
		writer.WriteAttributeString("blurRad", shape.Shadow.Blur.ToString());
		writer.WriteAttributeString("dist", shape.Shadow.Distance.ToString());
		writer.WriteAttributeString("dir", shape.Shadow.Angle.ToString());

		// The scale attributes are written only for a positive size other than 100000, and then sx
		// and sy both get that size; otherwise only sx="0" is written.
		if (shape.Shadow.Size > 0 && shape.Shadow.Size != 100000)
		{
			writer.WriteAttributeString("sx", shape.Shadow.Size.ToString());
			writer.WriteAttributeString("sy", shape.Shadow.Size.ToString());
		}
		else
		{
			writer.WriteAttributeString("sx", "0");
		}

		writer.WriteAttributeString("rotWithShape", "0");
		writer.WriteStartElement("srgbClr", DrawingNamespace);
		// The hex color comes from the color's Name with its first two characters dropped and the
		// rest upper-cased.
		writer.WriteAttributeString("val", shape.Shadow.Color.Name.Substring(2).ToUpper().ToString());

		// An alpha child is added only when Transparency exceeds 1000; the value is written
		// unchanged.
		if (shape.Shadow.Transparency > 1000)
		{
			writer.WriteStartElement("alpha", DrawingNamespace);
			writer.WriteAttributeString("val", shape.Shadow.Transparency.ToString());
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes fill and outline of a shape.
	/// </summary>
	protected void WriteFillAndLine(XmlWriter writer, XlsShape shape, WorkbookSerializer serializer, RelationsCollection relations)
	{
		// Nothing fill-related is written unless HasFill is set; a NoFill type writes an explicit
		// empty noFill, and any other type is handed to ChartTextWriter.WriteShapeFill.
		if (shape.HasFill)
		{
			if (shape.Fill.FillType != ShapeFillType.NoFill)
			{
				ShapeFill fill = (ShapeFill)shape.Fill;
				ChartTextWriter.WriteShapeFill(writer, fill, serializer, relations);
			}
			else
			{
				writer.WriteStartElement("noFill", DrawingNamespace);
				writer.WriteEndElement();
			}
		}

		// Line and StraightConnector1 presets always get an ln element, even when HasLineFormat is
		// false or the line is hidden; other shapes need a visible line format.
		if (shape.prstGomShapeType == PrstGeomShapeType.Line
			|| (shape.HasLineFormat && shape.Line.Visible)
			|| shape.prstGomShapeType == PrstGeomShapeType.StraightConnector1)
		{
			IShapeLineFormat line = shape.Line;
			WriteLineFormat(writer, line, (IWorkbook)serializer.akix());
		}
	}

	protected void WriteLineFormat(XmlWriter writer, IShapeLineFormat lineFormat, IWorkbook workbook)
	{
		writer.WriteStartElement("ln", DrawingNamespace);
		if (lineFormat.Weight != 0)
		{
			// Weight is multiplied by 12700 and truncated, so a weight of 1.5 gives w="19050"; a
			// weight of 0 is written as its own text.
			int w = (int)(lineFormat.Weight * 12700d);
			writer.WriteAttributeString("w", w.ToString());
		}
		else
		{
			writer.WriteAttributeString("w", lineFormat.Weight.ToString());
		}

		XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)lineFormat.Style;
		// The compound style is written as the enum member's name, and only when it is not sng.
		if (lineStyle != XLSXShapeLineStyle.sng)
		{
			writer.WriteAttributeString("cmpd", lineStyle.ToString());
		}

		// A zero weight gives an explicit noFill. A positive weight writes the fore color unless
		// NoFill is set, passing 1 minus Transparency (0.25 becomes 0.75). A negative weight
		// writes neither.
		if (lineFormat.Weight == 0)
		{
			writer.WriteStartElement("noFill", DrawingNamespace);
			writer.WriteEndElement();
		}
		else if (lineFormat.Weight > 0 && !((XlsShapeLineFormat)lineFormat).NoFill)
		{
			ChartTextWriter.WriteColorOrTheme(writer, (OColor)lineFormat.ForeColor, false, workbook, 1d - lineFormat.Transparency);
		}

		if (lineFormat.DashStyle != ShapeDashLineStyleType.Solid)
		{
			writer.WriteStartElement("prstDash", DrawingNamespace);
			// A dash style that is neither Solid nor one of the listed cases still produces
			// prstDash, but with no val attribute.
			switch (lineFormat.DashStyle)
			{
				case ShapeDashLineStyleType.DottedRound:
					writer.WriteAttributeString("val", "sysDot");
					break;
				case ShapeDashLineStyleType.Dotted:
					writer.WriteAttributeString("val", "dot");
					break;
				case ShapeDashLineStyleType.Dashed:
					writer.WriteAttributeString("val", "dash");
					break;
				case ShapeDashLineStyleType.MediumDashed:
					writer.WriteAttributeString("val", "lgDash");
					break;
				case ShapeDashLineStyleType.DashDot:
					writer.WriteAttributeString("val", "dashDot");
					break;
				case ShapeDashLineStyleType.MediumDashDot:
					writer.WriteAttributeString("val", "lgDashDot");
					break;
				case ShapeDashLineStyleType.DashDotDot:
					writer.WriteAttributeString("val", "lgDashDotDot");
					break;
			}
			writer.WriteEndElement();
		}

		if (lineFormat.BeginArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
		{
			writer.WriteStartElement("headEnd", DrawingNamespace);
			ShapeArrowStyleType beginArrowHeadStyle = lineFormat.BeginArrowHeadStyle;
			// Head end: a style not in this switch yields headEnd without a type. Width and length
			// are each written only for the listed values, as sm, med or lg.
			switch (beginArrowHeadStyle)
			{
				case ShapeArrowStyleType.LineArrow:
					writer.WriteAttributeString("type", "triangle");
					break;
				case ShapeArrowStyleType.LineArrowStealth:
					writer.WriteAttributeString("type", "stealth");
					break;
				case ShapeArrowStyleType.LineArrowDiamond:
					writer.WriteAttributeString("type", "diamond");
					break;
				case ShapeArrowStyleType.LineArrowOval:
					writer.WriteAttributeString("type", "oval");
					break;
				case ShapeArrowStyleType.LineArrowOpen:
					writer.WriteAttributeString("type", "arrow");
					break;
			}
			switch (lineFormat.BeginArrowheadWidth)
			{
				case ShapeArrowWidthType.ArrowHeadNarrow:
					writer.WriteAttributeString("w", "sm");
					break;
				case ShapeArrowWidthType.ArrowHeadMedium:
					writer.WriteAttributeString("w", "med");
					break;
				case ShapeArrowWidthType.ArrowHeadWide:
					writer.WriteAttributeString("w", "lg");
					break;
			}
			switch (lineFormat.BeginArrowheadLength)
			{
				case ShapeArrowLengthType.ArrowHeadShort:
					writer.WriteAttributeString("len", "sm");
					break;
				case ShapeArrowLengthType.ArrowHeadMedium:
					writer.WriteAttributeString("len", "med");
					break;
				case ShapeArrowLengthType.ArrowHeadLong:
					writer.WriteAttributeString("len", "lg");
					break;
			}
			writer.WriteEndElement();
		}

		if (lineFormat.EndArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
		{
			writer.WriteStartElement("tailEnd", DrawingNamespace);
			ShapeArrowStyleType endArrowHeadStyle = lineFormat.EndArrowHeadStyle;
			// The tail end uses the same mapping as the head end, driven by the End* properties
			// instead of the Begin* ones.
			switch (endArrowHeadStyle)
			{
				case ShapeArrowStyleType.LineArrow:
					writer.WriteAttributeString("type", "triangle");
					break;
				case ShapeArrowStyleType.LineArrowStealth:
					writer.WriteAttributeString("type", "stealth");
					break;
				case ShapeArrowStyleType.LineArrowDiamond:
					writer.WriteAttributeString("type", "diamond");
					break;
				case ShapeArrowStyleType.LineArrowOval:
					writer.WriteAttributeString("type", "oval");
					break;
				case ShapeArrowStyleType.LineArrowOpen:
					writer.WriteAttributeString("type", "arrow");
					break;
			}
			switch (lineFormat.EndArrowheadWidth)
			{
				case ShapeArrowWidthType.ArrowHeadNarrow:
					writer.WriteAttributeString("w", "sm");
					break;
				case ShapeArrowWidthType.ArrowHeadMedium:
					writer.WriteAttributeString("w", "med");
					break;
				case ShapeArrowWidthType.ArrowHeadWide:
					writer.WriteAttributeString("w", "lg");
					break;
			}
			switch (lineFormat.EndArrowheadLength)
			{
				case ShapeArrowLengthType.ArrowHeadShort:
					writer.WriteAttributeString("len", "sm");
					break;
				case ShapeArrowLengthType.ArrowHeadMedium:
					writer.WriteAttributeString("len", "med");
					break;
				case ShapeArrowLengthType.ArrowHeadLong:
					writer.WriteAttributeString("len", "lg");
					break;
			}
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}
	#endregion
}
