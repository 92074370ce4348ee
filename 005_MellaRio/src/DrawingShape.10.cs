/*
 * Converts between sheet anchors (a row or column index plus an offset inside it, scaled to
 * CellState.RowUnits or ColumnUnits) and pixel distances on the device context. Some methods walk
 * forward or backward from an anchor by a pixel distance and return the landing anchor as {index,
 * offset}. Others sum the pixels between two anchors. Both kinds use explicit row records or
 * column tracks found through Find/GetAt and fall back to default sizes for the gaps between them.
 * Point heights become pixels via DpiY/72 and twip heights via DpiY/1440; a few unit helpers and a
 * bounds-record writer close the file.
 */
using System;

internal partial class DrawingShape
{
	internal int[] MeasureSegment(int row, int offset, int distance)
	{
		int[] result = new int[2];
		// A zero distance returns the starting anchor unchanged, which also avoids dividing by a
		// row height that was never read.
		if (distance == 0)
		{
			result[0] = row;
			result[1] = offset;
			return result;
		}
		int height = 0;
		Workbook2 sheet = GetOwner().GetSheet();
		if (offset != 0)
		{
			height = sheet.GetRowHeight(row);
			// Pixels left below the offset in the start row; with height 20 and offset at half of
			// RowUnits, rest is 10.
			int rest = (int)(height - height * offset / CellState.RowUnits + 0.5);
			if (distance <= rest)
			{
				result[0] = row;
				// The target lies inside the start row, so the offset grows by distance/height of
				// RowUnits; distance 4 at height 20 adds a fifth of RowUnits.
				result[1] = (int)(distance * CellState.RowUnits / height + offset + 0.5);
				return result;
			}
			row++;
			distance -= rest;
		}
		// Default row height in pixels; 15 points at 96 DPI gives 20.
		int defaultHeight = (int)(sheet.GetDefaultRowHeight() * GetDeviceContext().GetDpiY() / 72d + 0.5);
		int index = 0;
		if (sheet.GetRows().Count != 0)
		{
			sheet.GetRows().Find(row, out index);
		}
		// No record at or after the row remains, so every row still to cross has the default
		// height and is skipped in one step.
		if (index >= sheet.GetRows().Count)
		{
			int count = (int)Math.Ceiling((double)distance / (double)defaultHeight);
			row += count - 1;
			distance -= defaultHeight * count;
			height = defaultHeight;
		}
		else
		{
			RowRecord record = sheet.GetRows().GetAt(index);
			while (row <= 1048575)
			{
				// A row without its own record sits in a gap between records and costs the default
				// height.
				if (record.Row != row)
				{
					height = defaultHeight;
					distance -= height;
					if (distance <= 0)
					{
						break;
					}
				}
				else
				{
					height = (int)(record.GetHeight() * GetDeviceContext().GetDpiY() / 72d + 0.5);
					distance -= height;
					if (distance <= 0)
					{
						break;
					}
					index++;
					if (index >= sheet.GetRows().Count)
					{
						int count = (int)Math.Ceiling((double)distance / (double)defaultHeight);
						row += count;
						distance -= defaultHeight * count;
						height = defaultHeight;
						break;
					}
					record = sheet.GetRows().GetAt(index);
				}
				row++;
			}
		}
		// A positive remainder means the walk passed the last row, so the result clamps to row
		// 1048575 with a full offset.
		if (distance > 0 || (distance == 0 && row == 1048575))
		{
			result[0] = 1048575;
			result[1] = (int)CellState.RowUnits;
			return result;
		}
		if (distance != 0)
		{
			result[0] = row;
			// Distance is negative here, so distance + height is the pixel depth reached inside
			// the last row crossed.
			result[1] = (int)((distance + height) * CellState.RowUnits / height + 0.5);
		}
		else
		{
			// Landing exactly on a boundary yields the start of the next row, with offset 0.
			result[0] = row + 1;
		}
		return result;
	}

	internal int MeasureSpanWidth(int startRow, int startOffset, int endRow, int endOffset)
	{
		int total = 0;
		int height;
		Workbook2 sheet = GetOwner().GetSheet();
		// Offsets are capped at RowUnits so a partial row never counts more than its full height.
		if (startOffset >= CellState.RowUnits)
		{
			startOffset = (int)CellState.RowUnits;
		}
		if (endOffset >= CellState.RowUnits)
		{
			endOffset = (int)CellState.RowUnits;
		}
		if (endRow == startRow)
		{
			height = sheet.GetRowHeight(startRow);
			return (int)((endOffset - startOffset) * height / CellState.RowUnits + 0.5);
		}
		if (endRow < startRow)
		{
			// A reversed span measures as zero rather than negative.
			return 0;
		}
		height = sheet.GetRowHeight(startRow);
		total += height - (int)(startOffset * height / CellState.RowUnits + 0.5);
		int firstRow = startRow;
		startRow++;
		int counted = 0;
		int index;
		// Rows strictly between start and end are summed from explicit records first; the loop
		// skips records before the first inner row and stops at endRow.
		sheet.GetRows().Find(startRow, out index);
		for (; index < sheet.GetRows().Count; index++)
		{
			RowRecord record = sheet.GetRows().GetAt(index);
			if (record.Row < startRow)
			{
				continue;
			}
			if (record.Row >= endRow)
			{
				break;
			}
			counted++;
			total += (int)(record.GetHeight() * GetDeviceContext().GetDpiY() / 72d + 0.5);
		}
		// Inner rows without records; with start 2, end 6 and one record for row 4, this is
		// 6-2-1-1 = 2 rows at default height.
		int remaining = endRow - firstRow - 1 - counted;
		// Rows without records add nothing when the sheet reports zero height.
		if (remaining > 0 && !sheet.IsZeroHeight())
		{
			total += remaining * (int)(sheet.GetDefaultRowHeight() * GetDeviceContext().GetDpiY() / 72d + 0.5);
		}
		height = sheet.GetRowHeight(endRow);
		total += (int)(endOffset * height / CellState.RowUnits + 0.5);
		return total;
	}

	internal int MeasureTrailingWidth(int startRow, int startOffset, int endRow, int endOffset)
	{
		int total = 0;
		int height;
		Workbook2 sheet = GetOwner().GetSheet();
		if (endRow == startRow)
		{
			height = sheet.GetRowHeightFromTwips(startRow);
			return (int)((endOffset - startOffset) * height / CellState.RowUnits + 0.5);
		}
		height = sheet.GetRowHeightFromTwips(startRow);
		// Same layout as MeasureSpanWidth, but heights come from twips and offsets are not
		// clamped.
		total += height - (int)(startOffset * height / CellState.RowUnits + 0.5);
		int firstRow = startRow;
		startRow++;
		int counted = 0;
		int index;
		sheet.GetRows().Find(startRow, out index);
		for (; index < sheet.GetRows().Count; index++)
		{
			RowRecord record = sheet.GetRows().GetAt(index);
			if (record.Row < startRow)
			{
				continue;
			}
			if (record.Row >= endRow)
			{
				break;
			}
			counted++;
			total += (int)(record.GetHeightInTwips() * GetDeviceContext().GetDpiY() / 1440 + 0.5);
		}
		int remaining = endRow - firstRow - 1 - counted;
		if (remaining > 0)
		{
			// Every inner row without a record adds the default height here, with no zero-height
			// check.
			total += remaining * (int)(sheet.GetDefaultRowHeight() * GetDeviceContext().GetDpiY() / 72d + 0.5);
		}
		height = sheet.GetRowHeightFromTwips(endRow);
		total += (int)(endOffset * height / CellState.RowUnits + 0.5);
		return total;
	}

	internal int MeasureMiddleWidth(int startColumn, int startOffset, int endColumn, int endOffset)
	{
		int total = 0;
		int width;
		Workbook2 sheet = GetOwner().GetSheet();
		if (endColumn == startColumn)
		{
			width = sheet.GetExactColumnWidth(startColumn);
			return (int)((endOffset - startOffset) * width / CellState.ColumnUnits + 0.5);
		}
		width = sheet.GetExactColumnWidth(startColumn);
		total += width - (int)(startOffset * width / CellState.ColumnUnits + 0.5);
		int firstColumn = startColumn;
		startColumn++;
		int counted = 0;
		int index;
		sheet.GetColumns().Find(startColumn, out index);
		for (; index < sheet.GetColumns().Count; index++)
		{
			Track track = sheet.GetColumns().GetAt(index);
			if (track.Slot() < startColumn)
			{
				continue;
			}
			if (track.Slot() >= endColumn)
			{
				break;
			}
			counted++;
			// A track with IsSelected set still counts as covered but adds no width.
			if (!track.IsSelected())
			{
				total += TextHelper.WidthToPixels(track.Ratio(), GetDeviceContext());
			}
		}
		// Columns after the counted tracks up to endColumn-1 are summed by the column collection
		// itself.
		total += sheet.GetColumns().SumWidths(firstColumn + counted + 1, endColumn - 1, true, true);
		width = sheet.GetExactColumnWidth(endColumn);
		total += (int)(endOffset * width / CellState.ColumnUnits + 0.5);
		return total;
	}

	internal int MeasureEndWidth(int startColumn, int startOffset, int endColumn, int endOffset)
	{
		int total = 0;
		int width;
		Workbook2 sheet = GetOwner().GetSheet();
		if (endColumn == startColumn)
		{
			width = sheet.GetColumnWidth(startColumn);
			return (int)((endOffset - startOffset) * width / CellState.ColumnUnits + 0.5);
		}
		// Unlike MeasureMiddleWidth, a reversed column span returns zero, and widths come from
		// GetColumnWidth.
		if (endColumn < startColumn)
		{
			return 0;
		}
		width = sheet.GetColumnWidth(startColumn);
		total += width - (int)(startOffset * width / CellState.ColumnUnits + 0.5);
		int firstColumn = startColumn;
		startColumn++;
		int counted = 0;
		int index;
		sheet.GetColumns().Find(startColumn, out index);
		for (; index < sheet.GetColumns().Count; index++)
		{
			Track track = sheet.GetColumns().GetAt(index);
			if (track.Slot() < startColumn)
			{
				continue;
			}
			if (track.Slot() >= endColumn)
			{
				break;
			}
			counted++;
			if (!track.IsSelected())
			{
				total += TextHelper.WidthToPixels(track.Ratio(), GetDeviceContext());
			}
		}
		total += sheet.GetColumns().SumWidths(firstColumn + counted + 1, endColumn - 1, false, true);
		width = sheet.GetColumnWidth(endColumn);
		total += (int)(endOffset * width / CellState.ColumnUnits + 0.5);
		return total;
	}

	internal int[] FindBreakPosition(int column, int offset, int distance)
	{
		int[] result = new int[2];
		int width = 0;
		Workbook2 sheet = GetOwner().GetSheet();
		if (offset != 0)
		{
			width = sheet.GetColumnWidth(column);
			// Same first-column split as MeasureSegment, with ColumnUnits and column widths.
			int rest = (int)(width - width * offset / CellState.ColumnUnits + 0.5);
			if (distance <= rest)
			{
				result[0] = column;
				result[1] = (int)(distance * CellState.ColumnUnits / width + offset + 0.5);
				return result;
			}
			column++;
			distance -= rest;
		}
		int index = 0;
		sheet.GetColumns().Find(column, out index);
		while (true)
		{
			double columnWidth;
			if (index >= sheet.GetColumns().Count)
			{
				columnWidth = sheet.GetColumns().GetWidth(column, false);
			}
			else
			{
				Track track = sheet.GetColumns().GetAt(index);
				// A column with no track of its own takes its width from GetWidth; a matching
				// track supplies Level (0 when IsSelected) and moves index past it.
				if (track.Slot() != column)
				{
					columnWidth = sheet.GetColumns().GetWidth(column, false);
				}
				else
				{
					index++;
					columnWidth = track.IsSelected() ? 0d : track.Level;
				}
			}
			width = TextHelper.WidthToPixels(columnWidth, GetDeviceContext());
			distance -= width;
			if (distance <= 0)
			{
				break;
			}
			column++;
			// Stepping past column 16383 clamps to the last column with a full offset.
			if (column > 16383)
			{
				result[0] = 16383;
				result[1] = (int)CellState.ColumnUnits;
				return result;
			}
		}
		if (distance > 0 || (distance == 0 && column == 16383))
		{
			result[0] = 16383;
			result[1] = (int)CellState.ColumnUnits;
			return result;
		}
		if (distance != 0)
		{
			result[0] = column;
			result[1] = (int)((distance + width) * CellState.ColumnUnits / width + 0.5);
		}
		else
		{
			result[0] = column + 1;
		}
		return result;
	}

	/// <summary>
	/// Walks upward: first the part of the current row above the offset, then whole rows toward row
	/// 0.
	/// </summary>
	internal int[] FindBackwardBreak(int row, int offset, int distance)
	{
		int[] result = new int[2];
		int height = 0;
		Workbook2 sheet = GetOwner().GetSheet();
		if (offset != 0)
		{
			height = sheet.GetRowHeight(row);
			int used = (int)(height * offset / CellState.RowUnits + 0.5);
			if (distance <= used)
			{
				result[0] = row;
				// Landing inside the start row; with used 10 and distance 4, the new offset is
				// 6/height of RowUnits.
				result[1] = (int)((used - distance) * CellState.RowUnits / height + 0.5);
				return result;
			}
			distance -= used;
		}
		row--;
		while (row >= 0)
		{
			height = sheet.GetRowHeight(row);
			distance -= height;
			if (distance <= 0)
			{
				break;
			}
			row--;
		}
		if (distance > 0)
		{
			// Running past the top, or landing exactly at it, returns {0, 0}.
			return result;
		}
		if (distance == 0 && row <= 0)
		{
			return result;
		}
		result[0] = row;
		if (distance != 0)
		{
			// -distance is the pixel depth from the landed row's top; height 20 and -15 left gives
			// three quarters of RowUnits.
			result[1] = (int)(-distance * CellState.RowUnits / height + 0.5);
		}
		return result;
	}

	/// <summary>
	/// Despite its name, this walks leftward from the anchor, mirroring FindBackwardBreak for
	/// columns.
	/// </summary>
	internal int[] FindForwardBreak(int column, int offset, int distance)
	{
		int[] result = new int[2];
		if (distance == 0)
		{
			result[0] = column;
			result[1] = offset;
			return result;
		}
		int width = 0;
		Workbook2 sheet = GetOwner().GetSheet();
		if (offset != 0)
		{
			width = sheet.GetColumnWidth(column);
			int used = (int)(width * offset / CellState.ColumnUnits + 0.5);
			if (distance <= used)
			{
				result[0] = column;
				result[1] = (int)((used - distance) * CellState.ColumnUnits / width + 0.5);
				return result;
			}
			distance -= used;
		}
		column--;
		while (column >= 0)
		{
			width = sheet.GetColumnWidth(column);
			distance -= width;
			if (distance <= 0)
			{
				break;
			}
			column--;
		}
		if (distance > 0)
		{
			return result;
		}
		if (distance == 0 && column <= 0)
		{
			return result;
		}
		result[0] = column;
		if (distance != 0)
		{
			result[1] = (int)(-distance * CellState.ColumnUnits / width + 0.5);
		}
		return result;
	}

	/// <summary>
	/// Scales a value in inches to rounded device pixels along X.
	/// </summary>
	private int ToDeviceUnits(double value)
	{
		return (int)(value * GetDeviceContext().GetDpiX() + 0.5);
	}

	internal double ToLogicalUnits(double value)
	{
		return value / GetDeviceContext().GetDpiX();
	}

	private int ToRoundedDeviceUnits(double value)
	{
		// The constant is 2.54 stored as a float and widened, so the input is taken as
		// centimetres.
		return (int)(value * GetDeviceContext().GetDpiX() / 2.5399999618530273 + 0.5);
	}

	internal double ToPhysicalUnits(int value)
	{
		return value * 2.5399999618530273 / GetDeviceContext().GetDpiX();
	}

	/// <summary>
	/// True only for a chart shape that is the first shape of its owner when the owner is a chart
	/// sheet.
	/// </summary>
	private bool IsFirstInDocument()
	{
		if (GetFormatKind() != FormatKind2.Chart)
		{
			return false;
		}
		if ((object)this != (object)GetOwner().GetShapes().GetItem(0).GetShape())
		{
			return false;
		}
		return GetOwner().GetSheetKind() == SheetKind.ChartSheet;
	}

	/// <summary>
	/// Writes a fixed 32-byte block: an 8-byte header, four 32-bit coordinates and an 8-byte
	/// trailer. The caller must provide 32 bytes from position and advance by the return value.
	/// </summary>
	internal int WriteBoundsRecord(byte[] buffer, int position, ShapeBounds bounds)
	{
		buffer[position + 2] = 15;
		buffer[position + 3] = 240;
		buffer[position + 4] = 16;
		position += 8;
		// Child bounds are read as parts of 4000 of the outer size; child left 1000 with width 400
		// adds 100 to Left.
		int left = bounds.Left + (int)(bounds.Width * (GetShapeFormat().GetChildBounds().GetLeft() / 4000f) + 0.5);
		Array.Copy(BitConverter.GetBytes(left), 0, buffer, position, 4);
		position += 4;
		int top = bounds.Top + (int)(bounds.Height * (GetShapeFormat().GetChildBounds().GetTop() / 4000f) + 0.5);
		Array.Copy(BitConverter.GetBytes(top), 0, buffer, position, 4);
		position += 4;
		// The third and fourth values are right and bottom edges, derived from the scaled child
		// size plus the left or top just written.
		int value = (int)(bounds.Width * (GetShapeFormat().GetChildBounds().GetWidth() / 4000f) + 0.5) + left;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, position, 4);
		position += 4;
		value = (int)(bounds.Height * (GetShapeFormat().GetChildBounds().GetHeight() / 4000f) + 0.5) + top;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, position, 4);
		position += 4;
		buffer[position + 2] = 17;
		buffer[position + 3] = 240;
		position += 8;
		return 32;
	}
}
