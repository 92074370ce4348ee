/*
 * Reads a worksheet drawing's shape elements into XlsShape objects and sets where they are
 * anchored. ReadShape walks one shape element and hands its children to ReadShapeElement,
 * ReadBitmapShape and ReadShapePropertiesStream, then adds the result to the sheet's inner shapes.
 * ReadBitmapShape in turn hands off to ReadPictureData and ReadCropOffsets. For anchors,
 * ReadAnchorRectangle parses a cell position with offsets, and ApplyShapeAnchor runs both corners
 * through ConvertAnchorToPixels before writing them into the shape's client anchor. Each element
 * reader expects to start on the element's start tag and steps past the end tag after its loop.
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
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private void ApplyShapeMoveSizeFlags(XlsShape shape, string anchorType)
	{
		// A null anchor type leaves both flags untouched. Each of the three accepted values sets
		// the move and size pair to (true, true), (true, false) or (false, false), and any other
		// value throws.
		if (anchorType == null)
		{
			return;
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		string value = anchorType;
		if (value == RecordTableEnumerator.b("", 9))
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = true;
			return;
		}
		if (value == RecordTableEnumerator.b("", 9))
		{
			shape.IsMoveWithCell = true;
			shape.IsSizeWithCell = false;
			return;
		}
		if (value == RecordTableEnumerator.b("", 9))
		{
			shape.IsMoveWithCell = false;
			shape.IsSizeWithCell = false;
			return;
		}
		throw new XmlException();
	}

	private void ApplyShapeAnchor(XlsShape shape, Rectangle from, Rectangle to, Size size, bool isRelative)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		IWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		// Both corners are converted before they are stored, so the client anchor holds offsets as
		// scaled fractions of a cell rather than raw XML offsets.
		from = ConvertAnchorToPixels(from, worksheet);
		to = ConvertAnchorToPixels(to, worksheet);
		AnchorData clientAnchor = shape.ClientAnchor;
		clientAnchor.alrt(from.Left);
		clientAnchor.alsa(from.Width);
		clientAnchor.alrv(from.Top);
		clientAnchor.alrr(from.Height);
		clientAnchor.alrx(to.Left);
		clientAnchor.alsd(to.Width);
		clientAnchor.alrs(to.Top);
		clientAnchor.alry(to.Height);
		shape.IsRelative = isRelative;
		// The top-left position is evaluated from the anchor first, because the width and height
		// depend on it. A non-negative explicit width means the given size wins; otherwise the
		// size is derived from the anchor.
		shape.EvaluateTopLeftPosition();
		if (size.Width >= 0)
		{
			shape.Width = size.Width;
			shape.Height = size.Height;
			clientAnchor.alsd(true);
			return;
		}
		shape.UpdateHeight();
		shape.UpdateWidth();
	}

	private Rectangle ConvertAnchorToPixels(Rectangle rect, IWorksheet sheet)
	{
		if (sheet == null)
		{
			return rect;
		}
		// Converts offsets into fractions of the cell: 256 is a full row height and 1024 a full
		// column width. For example, an offset of 10 in a row 20 high gives 10*256/20 = 128, which
		// is half the row. A zero-size cell gives an offset of 0.
		int width = 0;
		int height = 0;
		int column = rect.Left + 1;
		// The index plus one is checked against the workbook's limits and passed to the size
		// getters.
		int row = rect.Top + 1;
		if (row <= sheet.Workbook.MaxRowCount)
		{
			double offsetY = rect.Height;
			offsetY = UnitConverter.vat(offsetY, MeasureUnits.EMU);
			height = (sheet as XlsWorksheet).GetRowHeightPixels(row);
			if (height != 0)
			{
				height = (int)Math.Round(offsetY * 256.0 / height);
			}
			else
			{
				height = 0;
			}
		}
		else
		{
			// Past the last row, the position is clamped to MaxRowCount - 1 and the offset is set
			// to the full row height.
			rect.Y = sheet.Workbook.MaxRowCount - 1;
			height = 256;
		}
		if (column <= sheet.Workbook.MaxColumnCount)
		{
			double offsetX = rect.Width;
			offsetX = UnitConverter.vat(offsetX, MeasureUnits.EMU);
			width = (sheet as XlsWorksheet).GetColumnWidthPixels(column);
			if (width != 0)
			{
				width = (int)Math.Round(offsetX * 1024.0 / width);
			}
			else
			{
				width = 0;
			}
		}
		else
		{
			rect.X = sheet.Workbook.MaxColumnCount - 1;
			width = 1024;
		}
		rect.Width = width;
		rect.Height = height;
		return rect;
	}

	private Rectangle ReadAnchorRectangle(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		Rectangle rect = default(Rectangle);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// ReadElementContentAsString moves the reader past the child element, so the loop does
			// not call Read again on this path.
			string value = reader.ReadElementContentAsString();
			if (localName == null)
			{
				throw new XmlException(RecordTableEnumerator.b("", 7));
			}
			// The name-to-index table is built on the first call and kept in a static field, so
			// later calls reuse it.
			if (LookupTables2.bcxs == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(RecordTableEnumerator.b("", 7), 0);
				table.Add(RecordTableEnumerator.b("", 7), 1);
				table.Add(RecordTableEnumerator.b("", 7), 2);
				table.Add(RecordTableEnumerator.b("", 7), 3);
				table.Add(RecordTableEnumerator.b("", 7), 4);
				table.Add(RecordTableEnumerator.b("", 7), 5);
				LookupTables2.bcxs = table;
			}
			int index;
			if (!LookupTables2.bcxs.TryGetValue(localName, out index))
			{
				throw new XmlException(RecordTableEnumerator.b("", 7));
			}
			switch (index)
			{
			case 0:
				rect.X = XmlConvert.ToInt32(value);
				break;
			case 1:
				rect.Width = XmlConvert.ToInt32(value);
				break;
			case 2:
				rect.Y = XmlConvert.ToInt32(value);
				break;
			case 3:
				rect.Height = XmlConvert.ToInt32(value);
				break;
			case 4:
				// These two names give a fractional position instead of an index; the value is
				// scaled by 4000 and truncated into X or Y.
				rect.X = (int)(XmlConvert.ToDouble(value) * 4000.0);
				break;
			case 5:
				rect.Y = (int)(XmlConvert.ToDouble(value) * 4000.0);
				break;
			default:
				throw new XmlException(RecordTableEnumerator.b("", 7));
			}
		}
		reader.Read();
		return rect;
	}

	private XlsShape ReadShape(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> names, Dictionary<string, object> items)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 10))
		{
			throw new XmlException(RecordTableEnumerator.b("", 10));
		}
		// A picture object is always created, whatever the children turn out to be. The relations
		// and chart data are fetched once and passed down to the child readers.
		XlsBitmapShape picture = new ExcelPicture((ExcelObjectFactory)sheet.AppImplementation, sheet.InnerShapes);
		WorksheetDataHolder dataHolder = sheet.DataHolder;
		RelationsCollection relations = dataHolder.uxh();
		WorkbookSerializer chartData = dataHolder.uwz();
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			picture.Macro = reader.Value;
			// Returning to the element after reading the attribute is needed so that the next Read
			// steps into the children.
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
			if (localName == null)
			{
				reader.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 10))
			{
				ReadShapeElement(reader, picture, relations, parentPath, chartData, names, items);
			}
			else if (localName == RecordTableEnumerator.b("", 10))
			{
				ReadBitmapShape(reader, picture, relations, parentPath, chartData, names, items);
			}
			else if (localName == RecordTableEnumerator.b("", 10))
			{
				ReadShapePropertiesStream(reader, picture);
			}
			else
			{
				// Unrecognised children are skipped here, whereas ReadBitmapShape throws on an
				// unknown name.
				reader.Skip();
			}
		}
		reader.Read();
		// The shape is registered with the sheet only after its whole element has been consumed.
		sheet.InnerShapes.__n5feceb66ffc86f38d952786c(picture);
		return picture;
	}

	private void ReadShapePropertiesStream(XmlReader reader, XlsShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
		if (bitmapShape == null)
		{
			// For shapes that are not bitmaps, the element is skipped so that the caller's loop
			// stays aligned.
			reader.Skip();
			return;
		}
		Stream stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.buc(stream, Encoding.UTF8);
		// WriteNode copies the whole element, children included, into the UTF-8 stream and moves
		// the reader past it. Flush is needed so that buffered output reaches the stream before
		// the stream is stored.
		writer.WriteNode(reader, false);
		writer.Flush();
		bitmapShape.ShapePropertiesStream = stream;
	}

	private void ReadBitmapShape(XmlReader reader, XlsBitmapShape shape, RelationsCollection relations, string parentPath, WorkbookSerializer chartData, List<string> names, Dictionary<string, object> items)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 13))
		{
			throw new XmlException(RecordTableEnumerator.b("", 13));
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
			if (localName == null)
			{
				throw new XmlException(RecordTableEnumerator.b("", 13));
			}
			if (localName == RecordTableEnumerator.b("", 13))
			{
				ReadPictureData(reader, shape, relations, parentPath, chartData, names, items);
			}
			else if (localName == RecordTableEnumerator.b("", 13))
			{
				ReadCropOffsets(reader, shape);
			}
			else if (localName == RecordTableEnumerator.b("", 13) || localName == RecordTableEnumerator.b("", 13))
			{
				reader.Skip();
			}
			else
			{
				throw new XmlException(RecordTableEnumerator.b("", 13));
			}
		}
		reader.Read();
	}
}
