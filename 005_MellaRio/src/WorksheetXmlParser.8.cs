/*
 * Reads the XML of a drawing part into worksheet shapes and their cell anchors. ReadShape walks
 * the drawing XML and registers one shape on the worksheet. It keeps the raw XML of pictures,
 * shape properties, connectors and shapes as memory streams made by CopyNodeToStream. Graphic
 * frames become a chart shape, whose relations are read through the worksheet's data holder.
 * Anchor XML goes through ReadAnchorRect, ConvertAnchorToPixels and ApplyAnchor into the shape's
 * client anchor, and ApplyPlacementFlags maps the anchor kind to the move and size-with-cell
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.HtmlRender;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Worksheet;
using MellaRio.Core.Spreadsheet.Worksheet.DefinedName;
using MellaRio.Core.Spreadsheet.XArgs;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Specification;
using MellaRio.Core.Specification.Charts;
using MellaRio.Core.Specification.Charts.Trendline;
using MellaRio.Core.Specification.Drawing;
using MellaRio.Exceptions;
using MellaRio.Core.Spreadsheet.InlineStr;

internal partial class WorksheetXmlParser
{
	private XlsShape ReadShape(MemoryStream stream, XlsWorksheetBase worksheet, string drwId)
	{
		XlsShape shape = null;
		string shapeName = null;
		string id = RelationsCollection.DEF_NULL_VALUE;
		XlsChartShape chartShape = null;
		int type = 0;
		bool isParsed = false;
		Stream innerStream = null;
		XmlReader reader = null;
		XlsChart chart = null;
		ChartDataHolder dataHolder = null;
		ChartDataCache dataCache = null;
		RelationsCollection rels = null;
		string name;
		if (stream == null)
			throw new ArgumentNullException("stream");
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");
		// The stream may already have been written or read, so it is rewound before a reader is
		// made over it.
		stream.Position = 0L;
		reader = UtilityMethods.CreateReader(stream);
		reader.Read();
		shapeName = null;
		id = RelationsCollection.DEF_NULL_VALUE;
		chartShape = null;
		// The shape is registered before any tag is read, so it stays in the worksheet's
		// collection even when no known tag follows.
		shape = worksheet.InnerShapes.AddShape(new XlsShape((ParentContainer)worksheet.AppImplementation, worksheet.InnerShapes));
		isParsed = false;
		while (reader.NodeType != XmlNodeType.None)
		{
			name = reader.LocalName;
			if (name != null)
			{
				// The tag-to-case table is built on first use and then reused from LookupTables by
				// every later call.
				if (LookupTables.ShapeTagIndexes == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
					dictionary.Add(Config.S_PICURE_TAG, 0);
					dictionary.Add(Config.WSPR_TAG, 1);
					dictionary.Add(Config.C_NVPR_TAG, 2);
					dictionary.Add(Config.SCONNECTOR_TAG, 3);
					dictionary.Add(Config.SHAPE_TAG, 4);
					dictionary.Add(Config.CXNSP_TAG, 5);
					dictionary.Add(Config.GFRAME_TAG, 6);
					dictionary.Add(Config.OFFSET_TAG, 7);
					dictionary.Add(Config.C_EXT_TAG, 8);
					LookupTables.ShapeTagIndexes = dictionary;
				}
				if (LookupTables.ShapeTagIndexes.TryGetValue(name, out type))
				{
					switch (type)
					{
						case 0:
							{
								// WriteNode consumes the whole element and leaves the reader on
								// the node after it, so isParsed suppresses the extra Read at the
								// bottom of the loop.
								innerStream = CopyNodeToStream(reader);
								if (((XlsWorksheet)worksheet).ms == null)
									((XlsWorksheet)worksheet).ms = new List<Stream>();
								((XlsWorksheet)worksheet).ms.Add(innerStream);
								isParsed = true;
								break;
							}
						case 1:
							{
								innerStream = CopyNodeToStream(reader);
								if (((XlsWorksheet)worksheet).ms == null)
									((XlsWorksheet)worksheet).ms = new List<Stream>();
								((XlsWorksheet)worksheet).ms.Add(innerStream);
								isParsed = true;
								break;
							}
						case 2:
							{
								// The id is replaced only when the attribute exists, so it keeps
								// its previous value otherwise.
								if (reader.LocalName == Config.C_NVPR_TAG && reader.MoveToAttribute(Config.NAME))
								{
									shapeName = reader.Value;
									if (reader.MoveToAttribute(RelationsCollection.DEF_NULL_VALUE))
										id = reader.Value;
								}
								break;
							}
						case 3:
							{
								innerStream = CopyNodeToStream(reader);
								if (shape.ConnectorStreams == null)
									shape.ConnectorStreams = new List<Stream>();
								shape.ConnectorStreams.Add(innerStream);
								isParsed = true;
								break;
							}
						case 4:
							{
								innerStream = CopyNodeToStream(reader);
								if (shape.ShapeStreams == null)
									shape.ShapeStreams = new List<Stream>();
								shape.ShapeStreams.Add(innerStream);
								isParsed = true;
								break;
							}
						case 5:
							{
								// Only start tags are copied; an end tag with this name falls
								// through and is stepped over by the normal Read.
								if (reader.NodeType != XmlNodeType.EndElement)
								{
									innerStream = CopyNodeToStream(reader);
									if (shape.ShapeStreams == null)
										shape.ShapeStreams = new List<Stream>();
									shape.ShapeStreams.Add(innerStream);
									isParsed = true;
								}
								break;
							}
						case 6:
							{
								if (reader.LocalName == Config.GFRAME_TAG)
								{
									// A chart shape already created by an offset or extent tag is
									// reused, so those earlier values carry over to the chart.
									if (chartShape == null)
										chartShape = new XlsChartShape((ParentContainer)worksheet.AppImplementation, shape);
									shape.ChildShapes.Add(chartShape);
									chart = chartShape.ChartObject;
									dataHolder = worksheet.DataHolder;
									dataCache = dataHolder.GetChartCache();
									rels = dataHolder.GetRelations();
									// The data holder is attached only while ReadChartRelations
									// runs and is detached right after.
									chart.DataHolder = dataHolder;
									ReadChartRelations(reader, chart, rels, dataCache, drwId);
									((XlsWorksheetBase)chart).DataHolder = null;
									if (shapeName != null)
										chartShape.Name = shapeName;
								}
								if (chartShape != null)
									chartShape.ShapeId = int.Parse(id);
								break;
							}
						case 7:
							{
								// Each offset tag starts a fresh chart shape and drops any earlier
								// one, so offset, extent and frame are expected in that order.
								chartShape = new XlsChartShape((ParentContainer)worksheet.AppImplementation, shape);
								if (reader.LocalName == Config.OFFSET_TAG)
								{
									if (reader.MoveToAttribute(Config.X))
										chartShape.OffsetX = XmlConvert.ToInt32(reader.Value);
									if (reader.MoveToAttribute(Config.Y))
										chartShape.OffsetY = XmlConvert.ToInt32(reader.Value);
								}
								break;
							}
						case 8:
							{
								if (chartShape == null)
									chartShape = new XlsChartShape((ParentContainer)worksheet.AppImplementation, shape);
								if (reader.LocalName == Config.C_EXT_TAG)
								{
									if (reader.MoveToAttribute(Config.CX))
										chartShape.ExtentsX = XmlConvert.ToInt32(reader.Value);
									if (reader.MoveToAttribute(Config.CY))
										chartShape.ExtentsY = XmlConvert.ToInt32(reader.Value);
								}
								break;
							}
					}
				}
			}
			// Tags that were not copied, including unknown tags, advance the reader one node here,
			// which keeps the loop moving until the end of input.
			if (!isParsed)
				reader.Read();
			isParsed = false;
		}
		return shape;
	}

	/// <summary>
	/// Copies the current node and its subtree into a UTF-8 memory stream; the stream is left
	/// positioned at the end of the written data, so readers must rewind it.
	/// </summary>
	private MemoryStream CopyNodeToStream(XmlReader reader)
	{
		MemoryStream stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
		writer.WriteNode(reader, false);
		writer.Flush();
		return stream;
	}

	/// <summary>
	/// An attribute that is missing keeps -1 before the EMU-to-pixel conversion.
	/// </summary>
	private Size ReadExtentSize(XmlReader reader)
	{
		int width = -1;
		int height = -1;
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (reader.MoveToAttribute(Config.CX))
			width = int.Parse(reader.Value);
		if (reader.MoveToAttribute(Config.CY))
			height = int.Parse(reader.Value);
		width = (int)Math.Round(UnitConverter.ConvertToPixels(width, MeasureUnits.EMU));
		height = (int)Math.Round(UnitConverter.ConvertToPixels(height, MeasureUnits.EMU));
		return new Size(width, height);
	}

	private void ApplyPlacementFlags(XlsShape shape, string value)
	{
		string relativeType;
		// A null anchor kind leaves the flags unchanged; an unknown kind throws XmlException.
		if (value == null)
			return;
		if (shape == null)
			throw new ArgumentNullException("shape");
		relativeType = value;
		if (relativeType == Config.ONECELLANCHOR)
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = true;
		}
		else if (relativeType == Config.TWOCELLANCHOR)
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = false;
		}
		else if (relativeType == Config.ABSOLUTEANCHOR)
		{
			shape.IsMoveWithCell = false;
			shape.IsSizeWithCell = false;
		}
		else
			throw new XmlException();
	}

	/// <summary>
	/// Each rectangle carries a column in Left, its offset in Width, a row in Top and its offset in
	/// Height. A negative size width means no explicit size, so width and height are derived from
	/// the anchor; otherwise the given size is applied and the anchor is marked fixed-size.
	/// </summary>
	private void ApplyAnchor(XlsShape shape, Rectangle fromRect, Rectangle toRect, Size size, bool isRelative)
	{
		AnchorInfo anchor;
		if (shape == null)
			throw new ArgumentNullException("shape");
		IWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		fromRect = ConvertAnchorToPixels(fromRect, worksheet);
		toRect = ConvertAnchorToPixels(toRect, worksheet);
		anchor = shape.ClientAnchor;
		anchor.SetLeftColumn(fromRect.Left);
		anchor.SetLeftOffset(fromRect.Width);
		anchor.SetTopRow(fromRect.Top);
		anchor.SetTopOffset(fromRect.Height);
		anchor.SetRightColumn(toRect.Left);
		anchor.SetRightOffset(toRect.Width);
		anchor.SetBottomRow(toRect.Top);
		anchor.SetBottomOffset(toRect.Height);
		shape.IsRelative = isRelative;
		// The top-left position is evaluated from the anchor before the width and height are
		// updated.
		shape.EvaluateTopLeftPosition();
		if (size.Width < 0)
		{
			shape.UpdateHeight();
			shape.UpdateWidth();
			return;
		}
		shape.Width = size.Width;
		shape.Height = size.Height;
		anchor.SetFixedSize(true);
	}

	/// <summary>
	/// Turns the EMU offsets into fractions of the anchored cell: 1024 units span a column's width
	/// and 256 units span a row's height. With no sheet, the rectangle is returned unchanged.
	/// </summary>
	private Rectangle ConvertAnchorToPixels(Rectangle rectangle, IWorksheet sheet)
	{
		int width;
		int height;
		int x;
		int y;
		double dWidth;
		double dHeight;
		if (sheet == null)
			return rectangle;
		width = 0;
		height = 0;
		// Anchor indexes are zero-based, while the row-height and column-width lookups take
		// one-based numbers.
		x = rectangle.Left + 1;
		y = rectangle.Top + 1;
		// A row past the workbook limit is clamped to the last index, and its offset is set to a
		// full row (256).
		if (y > sheet.Workbook.MaxRowCount)
		{
			rectangle.Y = sheet.Workbook.MaxRowCount - 1;
			height = 256;
		}
		else
		{
			dHeight = rectangle.Height;
			dHeight = UnitConverter.ConvertToPixels(dHeight, MeasureUnits.EMU);
			height = (sheet as XlsWorksheet).GetRowHeightPixels(y);
			// Example: an offset of 10 px in a 20 px row gives round(10*256/20) = 128. A
			// zero-height row yields offset 0 rather than a division by zero.
			if (height != 0)
				height = (int)Math.Round(dHeight * 256 / height);
			else
				height = 0;
		}
		// A column past the limit is clamped the same way, with a full-column offset of 1024.
		if (x > sheet.Workbook.MaxColumnCount)
		{
			rectangle.X = sheet.Workbook.MaxColumnCount - 1;
			width = 1024;
		}
		else
		{
			dWidth = rectangle.Width;
			dWidth = UnitConverter.ConvertToPixels(dWidth, MeasureUnits.EMU);
			width = (sheet as XlsWorksheet).GetColumnWidthPixels(x);
			// Example: 32 px into a 64 px column gives round(32*1024/64) = 512, half the column.
			if (width != 0)
				width = (int)Math.Round(dWidth * 1024 / width);
			else
				width = 0;
		}
		rectangle.Width = width;
		rectangle.Height = height;
		return rectangle;
	}

	/// <summary>
	/// Expects the reader on the start tag of an anchor point element and leaves it after the
	/// matching end tag. Columns and rows go to X and Y, and their offsets go to Width and Height.
	/// </summary>
	private Rectangle ReadAnchorRect(XmlReader reader)
	{
		Rectangle rect = new Rectangle();
		int index;
		if (reader == null)
			throw new ArgumentNullException("reader");
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace, comments and other non-element nodes between the children are skipped.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			// Reading the content also moves the reader past the child element, so the loop needs
			// no extra Read.
			string value = reader.ReadElementContentAsString();
			if (name == null)
				throw new XmlException();
			if (LookupTables.AnchorTagIndexes == null)
			{
				Dictionary<string, int> nameToIndex = new Dictionary<string, int>(6);
				nameToIndex.Add(Config.COL, 0);
				nameToIndex.Add(Config.COLOFF, 1);
				nameToIndex.Add(Config.ROW, 2);
				nameToIndex.Add(Config.ROWOFF, 3);
				nameToIndex.Add(Config.PX_TAG, 4);
				nameToIndex.Add(Config.PY_TAG, 5);
				LookupTables.AnchorTagIndexes = nameToIndex;
			}
			// Any child name outside the table throws, so unexpected markup stops the parse.
			if (!LookupTables.AnchorTagIndexes.TryGetValue(name, out index))
				throw new XmlException();
			switch (index)
			{
				case 0:
					rect.X = XmlConvert.ToInt32(value);
					continue;
				case 1:
					rect.Width = XmlConvert.ToInt32(value);
					continue;
				case 2:
					rect.Y = XmlConvert.ToInt32(value);
					continue;
				case 3:
					rect.Height = XmlConvert.ToInt32(value);
					continue;
				case 4:
					// Position values are read as decimals and stored multiplied by 1000 and
					// truncated, for example 1.2345 becomes 1234.
					rect.X = (int)(XmlConvert.ToDouble(value) * 1000);
					continue;
				case 5:
					rect.Y = (int)(XmlConvert.ToDouble(value) * 1000);
					continue;
			}
			// Reached only if the table yields an index that no case handles.
			throw new XmlException();
		}
		// Steps past the closing tag of the anchor element so the caller continues with the next
		// sibling.
		reader.Read();
		return rect;
	}
}
