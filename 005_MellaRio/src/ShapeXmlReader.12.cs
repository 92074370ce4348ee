/*
 * Reads drawing-shape XML from a memory stream into an XlsShape registered on the sheet, and
 * supplies helpers that turn anchor XML into a shape's client anchor. ReadShape walks the reader
 * node by node. It copies some subtrees as they are into streams kept on the worksheet or the
 * shape, reads group content into child shapes, and builds an XlsChartShape from chart content.
 * ReadExtentSize and ReadOffsetSize read size attributes and convert them from EMU, and
 * ApplyPlacement sets the move-with-cell and size-with-cell flags. ApplyAnchor uses
 * ConvertToCellOffsets to express the from and to positions as cell indexes plus fractional
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Throws ArgumentNullException for a null stream or sheet. Otherwise it returns the shape
	/// taken from sheet.InnerShapes.AddShape before the loop, filled in by the branches below.
	/// </summary>
	private XlsShape ReadShape(MemoryStream shapeStream, XlsWorksheetBase sheet, string partPath, List<string> names, Dictionary<string, object> values)
	{
		int num = 18;
		if (shapeStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		// Rewinding makes the read start at the first byte, whatever position the stream was left
		// at.
		shapeStream.Position = 0L;
		XmlReader xmlReader = UtilityMethods.buq((Stream)shapeStream);
		xmlReader.Read();
		string shapeName = null;
		string shapeId = RecordTableEnumerator.b("", num);
		XlsChartShape chartShape = null;
		XlsShape shape = sheet.InnerShapes.AddShape(new XlsShape((ApplicationHost)sheet.AppImplementation, sheet.InnerShapes));
		bool skipRead = false;
		// The loop runs until the reader reaches the end of input, where NodeType is None.
		// Branches that copy a subtree set skipRead, because the copy already moves the reader
		// past that subtree and a further Read would skip the next node.
		while (xmlReader.NodeType != XmlNodeType.None)
		{
			string localName = xmlReader.LocalName;
			if (localName == RecordTableEnumerator.b("", num))
			{
				Stream sheetStream = CopyNodeToStream(xmlReader);
				// The cast throws InvalidCastException if sheet is not an XlsWorksheet. Copied
				// subtrees build up on rf in document order, and the list is created on first use.
				XlsWorksheet worksheet = (XlsWorksheet)sheet;
				if (worksheet.rf == null)
				{
					worksheet.rf = new List<Stream>();
				}
				worksheet.rf.Add(sheetStream);
				skipRead = true;
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				Stream sheetStream = CopyNodeToStream(xmlReader);
				XlsWorksheet worksheet = (XlsWorksheet)sheet;
				if (worksheet.rf == null)
				{
					worksheet.rf = new List<Stream>();
				}
				worksheet.rf.Add(sheetStream);
				skipRead = true;
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				// Name and id are kept in locals so the chart branch can apply them later. shapeId
				// changes only when the name attribute is also present.
				if (xmlReader.LocalName == RecordTableEnumerator.b("", num) && xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
				{
					shapeName = xmlReader.Value;
					if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
					{
						shapeId = xmlReader.Value;
					}
				}
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				Stream groupStream = CopyNodeToStream(xmlReader);
				if (shape.duk == null)
				{
					shape.duk = new List<Stream>();
				}
				if (groupStream != null && groupStream.Length > 0L)
				{
					groupStream.Position = 0L;
					XmlReader groupReader = UtilityMethods.buq(groupStream);
					// The copied group is read by the ReadShape overload that takes an XmlReader,
					// with the same sheet, part path, names and values.
					XlsShape childShape = ReadShape(groupReader, sheet, partPath, names, values);
					if (shape.duo == null)
					{
						shape.duo = new Dictionary<int, List<int>>();
					}
					// duo maps a position in duk to the ChildShapes positions recorded at that
					// point. This branch adds nothing to duk, so the key is the index of the last
					// stream already there, or -1 when duk is empty. For example, with two streams
					// in duk and three child shapes, the new child is recorded as position 3 under
					// key 1.
					int groupIndex = shape.duk.Count - 1;
					if (!shape.duo.ContainsKey(groupIndex))
					{
						List<int> childIndexes = new List<int>();
						childIndexes.Add(shape.ChildShapes.Count);
						shape.duo.Add(groupIndex, childIndexes);
					}
					else
					{
						shape.duo[groupIndex].Add(shape.ChildShapes.Count);
					}
					shape.ChildShapes.Add(childShape);
					// Removing the child from sheet.InnerShapes leaves it reachable through its
					// parent's ChildShapes and not as a top-level sheet shape.
					sheet.InnerShapes.Remove(childShape);
				}
				skipRead = true;
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				Stream partStream = CopyNodeToStream(xmlReader);
				if (shape.duk == null)
				{
					shape.duk = new List<Stream>();
				}
				shape.duk.Add(partStream);
				skipRead = true;
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				// Only a non-end node is copied. On the end tag the branch falls through to an
				// ordinary Read.
				if (xmlReader.NodeType != XmlNodeType.EndElement)
				{
					Stream partStream = CopyNodeToStream(xmlReader);
					if (shape.duk == null)
					{
						shape.duk = new List<Stream>();
					}
					shape.duk.Add(partStream);
					skipRead = true;
				}
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				if (xmlReader.LocalName == RecordTableEnumerator.b("", num))
				{
					if (chartShape == null)
					{
						chartShape = new XlsChartShape((ApplicationHost)sheet.AppImplementation, shape);
					}
					// The chart shape is created here if no earlier branch made one, and it is
					// added to ChildShapes every time this branch matches.
					shape.ChildShapes.Add(chartShape);
					XlsChart chart = chartShape.ChartObject;
					SpreadsheetPartWriter dataHolder = sheet.DataHolder;
					ChartDataRecords records = dataHolder.Package();
					RelationsCollection relations = dataHolder.ChartRelations();
					// DataHolder is set only while ParseChartRelations runs and is cleared
					// afterwards, so the chart keeps no reference to the sheet's writer.
					chart.DataHolder = dataHolder;
					ParseChartRelations(xmlReader, chart, relations, records, partPath);
					chart.DataHolder = null;
					if (shapeName != null)
					{
						chartShape.Name = shapeName;
					}
				}
				if (chartShape != null)
				{
					// int.Parse throws FormatException if shapeId does not hold an integer.
					chartShape.ShapeId = int.Parse(shapeId);
				}
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				// This branch always starts a new chart shape and replaces any earlier one, while
				// the next branch reuses an existing one. XmlConvert.ToInt32 throws on non-integer
				// values.
				chartShape = new XlsChartShape((ApplicationHost)sheet.AppImplementation, shape);
				if (xmlReader.LocalName == RecordTableEnumerator.b("", num))
				{
					if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
					{
						chartShape.OffsetX = XmlConvert.ToInt32(xmlReader.Value);
					}
					if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
					{
						chartShape.OffsetY = XmlConvert.ToInt32(xmlReader.Value);
					}
				}
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				if (chartShape == null)
				{
					chartShape = new XlsChartShape((ApplicationHost)sheet.AppImplementation, shape);
				}
				if (xmlReader.LocalName == RecordTableEnumerator.b("", num))
				{
					if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
					{
						chartShape.ExtentsX = XmlConvert.ToInt32(xmlReader.Value);
					}
					if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", num)))
					{
						chartShape.ExtentsY = XmlConvert.ToInt32(xmlReader.Value);
					}
				}
			}
			else if (localName == RecordTableEnumerator.b("", num))
			{
				// Image subtrees go to the shape's dun list, which is created on first use.
				Stream imageStream = CopyNodeToStream(xmlReader);
				if (shape == null)
				{
					shape = new XlsShape((ApplicationHost)sheet.AppImplementation, sheet.InnerShapes);
					sheet.InnerShapes.AddShape(shape);
				}
				if (shape.dun == null)
				{
					shape.dun = new List<Stream>();
				}
				shape.dun.Add(imageStream);
				skipRead = true;
			}
			if (!skipRead)
			{
				xmlReader.Read();
			}
			skipRead = false;
		}
		return shape;
	}

	/// <summary>
	/// WriteNode with defattr false copies the current node and its whole subtree and leaves the
	/// reader after it. The returned stream is positioned at its end, so readers such as the group
	/// branch reset Position to 0 first.
	/// </summary>
	private MemoryStream CopyNodeToStream(XmlReader reader)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.buq((Stream)memoryStream, Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		return memoryStream;
	}

	/// <summary>
	/// A missing attribute leaves -1, which still passes through the EMU conversion, and
	/// ApplyAnchor treats a negative width as having no explicit size. int.Parse throws on a
	/// non-integer value, and Math.Round rounds halves to even, so 2.5 becomes 2.
	/// </summary>
	private Size ReadExtentSize(XmlReader reader)
	{
		int num = 19;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		int width = -1;
		int height = -1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num)))
		{
			width = int.Parse(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num)))
		{
			height = int.Parse(reader.Value);
		}
		width = (int)Math.Round(UnitConverter.vac(width, MeasureUnits.EMU));
		height = (int)Math.Round(UnitConverter.vac(height, MeasureUnits.EMU));
		return new Size(width, height);
	}

	/// <summary>
	/// Works like ReadExtentSize with its own attribute names and the same -1 default for missing
	/// attributes.
	/// </summary>
	private Size ReadOffsetSize(XmlReader reader)
	{
		int num = 1;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		int width = -1;
		int height = -1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num)))
		{
			width = int.Parse(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num)))
		{
			height = int.Parse(reader.Value);
		}
		width = (int)Math.Round(UnitConverter.vac(width, MeasureUnits.EMU));
		height = (int)Math.Round(UnitConverter.vac(height, MeasureUnits.EMU));
		return new Size(width, height);
	}

	/// <summary>
	/// A null placement returns before the shape null check and changes nothing. The three
	/// recognised values set move and size with cells, move only, and neither, and any other value
	/// throws XmlException.
	/// </summary>
	private void ApplyPlacement(XlsShape shape, string placement)
	{
		int num = 1;
		if (placement == null)
		{
			return;
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (placement == RecordTableEnumerator.b("", num))
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = true;
		}
		else if (placement == RecordTableEnumerator.b("", num))
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = false;
		}
		else if (placement == RecordTableEnumerator.b("", num))
		{
			shape.IsMoveWithCell = false;
			shape.IsSizeWithCell = false;
		}
		else
		{
			throw new XmlException();
		}
	}

	/// <summary>
	/// The rectangles arrive with cell indexes in Left and Top and EMU offsets in Width and Height.
	/// After conversion, Width and Height hold offsets in 1024ths of a column and 256ths of a row,
	/// which feed the anchor setters.
	/// </summary>
	private void ApplyAnchor(XlsShape shape, Rectangle from, Rectangle to, Size size, bool isRelative)
	{
		int num = 17;
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		// The as cast gives null for any other worksheet type, and then ConvertToCellOffsets
		// returns the rectangles unchanged.
		IWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		from = ConvertToCellOffsets(from, worksheet);
		to = ConvertToCellOffsets(to, worksheet);
		ClientAnchorRecord clientAnchor = shape.ClientAnchor;
		clientAnchor.SetStartColumn(from.Left);
		clientAnchor.SetStartColumnOffset(from.Width);
		clientAnchor.SetStartRow(from.Top);
		clientAnchor.SetStartRowOffset(from.Height);
		clientAnchor.SetEndColumn(to.Left);
		clientAnchor.SetEndColumnOffset(to.Width);
		clientAnchor.SetEndRow(to.Top);
		clientAnchor.SetEndRowOffset(to.Height);
		shape.IsRelative = isRelative;
		// Position is evaluated from the anchor first. A non-negative width then sets explicit
		// dimensions and the anchor's extra flag; otherwise width and height are derived from the
		// anchor.
		shape.EvaluateTopLeftPosition();
		if (size.Width >= 0)
		{
			shape.Width = size.Width;
			shape.Height = size.Height;
			clientAnchor.SetExtraFlag(true);
		}
		else
		{
			shape.UpdateHeight();
			shape.UpdateWidth();
		}
	}

	/// <summary>
	/// Left and Top are zero-based, so one is added before comparing against workbook limits and
	/// asking for pixel sizes.
	/// </summary>
	private Rectangle ConvertToCellOffsets(Rectangle rect, IWorksheet worksheet)
	{
		if (worksheet == null)
		{
			return rect;
		}
		int columnOffset;
		int rowOffset;
		int column = rect.Left + 1;
		int row = rect.Top + 1;
		// Past the last row, the anchor is clamped to the last row with a full-row offset of 256.
		if (row > worksheet.Workbook.MaxRowCount)
		{
			rect.Y = worksheet.Workbook.MaxRowCount - 1;
			rowOffset = 256;
		}
		else
		{
			double height = rect.Height;
			height = UnitConverter.vac(height, MeasureUnits.EMU);
			int rowHeight = (worksheet as XlsWorksheet).GetRowHeightPixels(row);
			// Example: a converted offset of 10 in a row 20 pixels high gives round(10 * 256 / 20)
			// = 128, half the row. A zero row height gives 0 instead of dividing by zero.
			rowOffset = rowHeight != 0 ? (int)Math.Round(height * 256d / rowHeight) : 0;
		}
		if (column > worksheet.Workbook.MaxColumnCount)
		{
			rect.X = worksheet.Workbook.MaxColumnCount - 1;
			columnOffset = 1024;
		}
		else
		{
			double width = rect.Width;
			width = UnitConverter.vac(width, MeasureUnits.EMU);
			int columnWidth = (worksheet as XlsWorksheet).GetColumnWidthPixels(column);
			// Example: a converted offset of 16 in a column 64 pixels wide gives round(16 * 1024 /
			// 64) = 256, a quarter of the column.
			columnOffset = columnWidth != 0 ? (int)Math.Round(width * 1024d / columnWidth) : 0;
		}
		// Left and Top keep the indexes, clamped where needed, and Width and Height now hold the
		// scaled offsets.
		rect.Width = columnOffset;
		rect.Height = rowOffset;
		return rect;
	}
}
