/*
 * Copies records from a RecordSource2 into a workbook's rows. WriteCellBlocks first calls
 * TryBuildRecordArrays, which settles in the CellDataBuffer how many source columns are written
 * and which ones, clipped to the last column. It then writes an optional header row of column
 * names and one row for each record read, until the row limit is reached. In insert mode it builds
 * new rows in a CellBlock2, carrying over Index values from the row already at firstRow, and
 * inserts them; otherwise it reuses existing rows and fills gaps with new ones before calling
 * ReplaceRows. Every cell is written through IsEmptyValue and WriteCellValue, which share one
 * format cache for each call.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter2
{
	#region 方法
	/// <summary>
	/// 根据数据源准备要写入的列索引集合
	/// </summary>
	/// <param name="source">数据源</param>
	/// <param name="firstColumn">起始列</param>
	/// <param name="buffer">写入参数</param>
	/// <returns>有可写入的列返回True，反之返回False</returns>
	public static bool TryBuildRecordArrays(RecordSource2 source, int firstColumn, CellDataBuffer buffer)
	{
		// A null name array is an invalid argument and throws, but an empty one just means there
		// is nothing to write.
		string[] names = source.GetColumnNames();
		if (null == names)
			throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.GetEnumeratorState("", 3));
		if (0 == names.Length)
			return false;

		// The count is chosen in this order: the length of an explicit index array wins, then a
		// non-negative count set on the buffer, then the number of source columns.
		int count = buffer.GetColumnCount();
		if (null != buffer.GetColumnIndexes())
			count = buffer.GetColumnIndexes().Length;
		else if (count < 0)
			count = names.Length;

		if (0 == count)
			return false;

		//不能超出最大列
		if (firstColumn + count > 16383)
			count = 16383 - firstColumn + 1;
		// For example, firstColumn 16380 with 10 columns gives 16390 > 16383, so count becomes 4
		// and covers columns 16380 to 16383; the clipped count is stored back for WriteCellBlocks
		// to read.
		buffer.SetColumnCount(count);

		// With no explicit indexes, source columns 0..count-1 are mapped in order; explicit
		// indexes are only truncated to the clipped count, never extended.
		if (null == buffer.GetColumnIndexes())
		{
			buffer.SetColumnIndexes(new int[count]);
			for (int i = 0; i < count; i++)
				buffer.GetColumnIndexes()[i] = i;
		}
		else if (count < buffer.GetColumnIndexes().Length)
		{
			int[] indexes = new int[count];
			for (int i = 0; i < count; i++)
				indexes[i] = buffer.GetColumnIndexes()[i];
			buffer.SetColumnIndexes(indexes);
		}
		return true;
	}

	/// <summary>
	/// 将数据源的记录写入工作表
	/// </summary>
	/// <param name="source">数据源</param>
	/// <param name="workbook">工作簿</param>
	/// <param name="firstRow">起始行</param>
	/// <param name="firstColumn">起始列</param>
	/// <param name="buffer">写入参数</param>
	/// <returns>写入的行数</returns>
	internal static int WriteCellBlocks(RecordSource2 source, Workbook2 workbook, int firstRow, int firstColumn, CellDataBuffer buffer)
	{
		// Rows are normalized and the cache is reset before FindRow and positional access are used
		// below.
		workbook.GetRows().Normalize();
		workbook.GetRowCollection().GetCache().Reset();
		SpreadsheetMetrics.ValidateRowRange(firstRow, firstColumn);
		if (null == buffer)
			buffer = new CellDataBuffer();
		if (!TryBuildRecordArrays(source, firstColumn, buffer))
			return 0;

		int[] indexes = buffer.GetColumnIndexes();
		// A negative row count on the buffer defers to the source's own count.
		int rowCount = buffer.GetRowCount();
		if (rowCount < 0)
			rowCount = source.GetRowCount();
		bool insertRows = buffer.IsInsertMode();

		CellBlock2 block;
		if (rowCount <= -1)
		{
			rowCount = 1048575 - firstRow + 1;
			block = new CellBlock2(workbook, workbook.RowSettings, 64);
		}
		else
		{
			// The header takes one slot of rowCount, so it counts against the row limit; e.g.
			// firstRow 1048570 with 10 rows gives 1048580 > 1048575, which is clipped to 6 rows.
			if (buffer.IsHeaderIncluded())
				rowCount++;
			//不能超出最大行
			if (firstRow + rowCount > 1048575)
				rowCount = 1048575 - firstRow + 1;
			block = new CellBlock2(workbook, workbook.RowSettings, rowCount);
		}

		CellCursor row = null;
		int written = 0;
		// Maps a format index to whether that format already has a number format, so
		// WriteCellValue looks each index up only once per call.
		Hashtable formatCache = new Hashtable();
		int columnCount = buffer.GetColumnCount();

		#region 插入新行
		if (insertRows)
		{
			// The row already at firstRow acts as a template: its cells are split into those left
			// of, inside and right of the target columns.
			row = workbook.GetRows().GetRow(firstRow, true, false);
			int[][] leftCells = null;
			int[][] rightCells = null;
			int extraCells = 0;
			Hashtable innerCells = new Hashtable();
			int lastColumn = firstColumn + columnCount - 1;
			if (null != row)
			{
				ArrayList left = new ArrayList();
				ArrayList right = new ArrayList();
				// Left and right cells are kept as [column, Index] pairs; inner cells are keyed by
				// column so each written cell can keep its old Index.
				for (int k = 0; k < row.GetCellCount(); k++)
				{
					Cell3 existing = row.GetCellAt(k);
					if (existing.Column2() < firstColumn)
						left.Add(new int[] { existing.Column2(), existing.Index });
					else if (existing.Column2() <= lastColumn)
						innerCells[existing.Column2()] = existing.Index;
					else
						right.Add(new int[] { existing.Column2(), existing.Index });
				}
				if (left.Count > 0)
				{
					leftCells = new int[left.Count][];
					for (int k = 0; k < left.Count; k++)
						leftCells[k] = (int[])left[k];
					extraCells += left.Count;
				}
				if (right.Count > 0)
				{
					rightCells = new int[right.Count][];
					for (int k = 0; k < right.Count; k++)
						rightCells[k] = (int[])right[k];
					extraCells += right.Count;
				}
			}

			CellCursor templateRow = row;
			int rowIndex = firstRow;
			written = 0;

			//写入标题行
			if (buffer.IsHeaderIncluded())
			{
				// Every new row is sized for the written columns plus the carried-over left and
				// right cells.
				row = block.CreateRow(firstRow, columnCount + extraCells);
				if (null != templateRow)
					row.CopyFormatFrom(templateRow);
				if (null != leftCells)
				{
					for (int k = 0; k < leftCells.Length; k++)
					{
						Cell3 cell = row.GetOrCreateCell(leftCells[k][0]);
						cell.Index = leftCells[k][1];
					}
				}
				string[] names = source.GetColumnNames();
				for (int k = 0; k < indexes.Length; k++)
				{
					Cell3 cell = row.GetCell(firstColumn + k, false, false);
					object index = innerCells[firstColumn + k];
					if (null != index)
						cell.Index = (int)index;
					cell.SetText2(names[indexes[k]]);
				}
				if (null != rightCells)
				{
					for (int k = 0; k < rightCells.Length; k++)
					{
						Cell3 cell = row.GetOrCreateCell(rightCells[k][0]);
						cell.Index = rightCells[k][1];
					}
				}
				written++;
				rowIndex++;
			}

			//写入数据行
			while (source.Read())
			{
				if (rowCount == -1)
				{
					if (rowIndex > 1048575)
						break;
				}
				else if (written >= rowCount)
					break;

				// written counts the header too, so the check above stops once header plus data
				// rows reach rowCount.
				written++;
				row = block.CreateRow(rowIndex, columnCount + extraCells);
				if (null != templateRow)
					row.CopyFormatFrom(templateRow);
				if (null != leftCells)
				{
					for (int k = 0; k < leftCells.Length; k++)
					{
						Cell3 cell = row.GetOrCreateCell(leftCells[k][0]);
						cell.Index = leftCells[k][1];
					}
				}
				for (int k = 0; k < columnCount; k++)
				{
					object value = source.GetValue(indexes[k]);
					bool isEmpty = IsEmptyValue(value);
					object index = innerCells[firstColumn + k];
					object defaultValue = buffer.GetDefaultValue(k);
					// A cell is skipped only when there is no value, no inherited Index and no
					// default value, which keeps rows sparse.
					if (isEmpty && null == index && null == defaultValue)
						continue;
					Cell3 cell = row.GetOrCreateCell(firstColumn + k);
					if (null != index)
						cell.Index = (int)index;
					WriteCellValue(cell, value, isEmpty, defaultValue, buffer, k, formatCache);
				}
				if (null != rightCells)
				{
					for (int k = 0; k < rightCells.Length; k++)
					{
						Cell3 cell = row.GetOrCreateCell(rightCells[k][0]);
						cell.Index = rightCells[k][1];
					}
				}
				rowIndex++;
			}

			// The new rows are inserted first to make room, with format copying and reference
			// updates turned off, and then the block's rows are written in.
			if (block.Count > 0)
			{
				ExportOptions options = new ExportOptions();
				options.CopyFormat = false;
				options.UpdateReferences = false;
				workbook.InsertRows(firstRow, block.Count, options);
				workbook.GetRows().ReplaceRows(-1, -1, 0, block);
			}
			return written;
		}
		#endregion

		#region 覆盖已有行
		// Sums the cells of the existing rows taken into the block; ReplaceRows receives this
		// total.
		int cellCount = 0;
		if (buffer.IsHeaderIncluded())
		{
			string[] names = source.GetColumnNames();
			row = workbook.GetRows().GetRow(firstRow, false, false);
			for (int k = 0; k < indexes.Length; k++)
			{
				Cell3 cell = row.GetCell(firstColumn + k, false, true);
				cell.SetText2(names[indexes[k]]);
			}
			firstRow++;
			written = 1;
		}

		// position tracks the next existing row in row order; if FindRow finds no match, the loop
		// creates new rows.
		int currentRow = firstRow;
		int position;
		workbook.GetRows().FindRow(currentRow, out position);
		int firstPosition = position;
		while (source.Read())
		{
			if (rowCount == -1)
			{
				if (currentRow > 1048575)
					break;
			}
			else if (written >= rowCount)
				break;

			written++;
			bool isNewRow = false;
			if (position == -1 || position >= workbook.GetRows().Count)
			{
				row = block.CreateRow(currentRow, columnCount);
				isNewRow = true;
			}
			else
			{
				row = workbook.GetRows().GetRowAt(position);
				// The existing row at this position lies beyond currentRow, which is a gap, so a
				// new row is made and position is not advanced.
				if (row.RowIndex != currentRow)
				{
					row = block.CreateRow(currentRow, columnCount);
					isNewRow = true;
				}
				else
				{
					cellCount += row.GetCellCount();
					position++;
					// The matched existing row joins the block and is edited in place; moving
					// position forward lets the next iteration compare the following row.
					row = block.AddRow(row);
				}
			}

			if (isNewRow)
			{
				for (int k = 0; k < columnCount; k++)
				{
					object value = source.GetValue(indexes[k]);
					bool isEmpty = IsEmptyValue(value);
					object defaultValue = buffer.GetDefaultValue(k);
					if (isEmpty && null == defaultValue)
						continue;
					Cell3 cell = row.GetOrCreateCell(firstColumn + k);
					WriteCellValue(cell, value, isEmpty, defaultValue, buffer, k, formatCache);
				}
			}
			else
			{
				for (int k = 0; k < columnCount; k++)
				{
					object value = source.GetValue(indexes[k]);
					bool isEmpty = IsEmptyValue(value);
					object defaultValue = buffer.GetDefaultValue(k);
					// The second argument is true only when there is neither a value nor a
					// default.
					Cell3 cell = row.GetCell(firstColumn + k, isEmpty && null == defaultValue, false);
					WriteCellValue(cell, value, isEmpty, defaultValue, buffer, k, formatCache);
				}
			}
			currentRow++;
		}

		// Replaces the positions from firstPosition up to the last one taken, so existing rows
		// that were consumed are swapped for the block's rows, new rows included.
		if (block.Count > 0)
			workbook.GetRows().ReplaceRows(firstPosition, position - 1, cellCount, block);
		return written;
		#endregion
	}

	/// <summary>
	/// 判断值是否为空
	/// </summary>
	/// <param name="value">值</param>
	/// <returns>为null、Empty或DBNull返回True，反之返回False</returns>
	internal static bool IsEmptyValue(object value)
	{
		if (null == value)
			return true;
		// Only a null reference or a value whose type code is Empty or DBNull counts as empty; ""
		// or 0 give String or Int32 and are written as values.
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Empty:
			case TypeCode.DBNull:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// 写入单元格的值并设置格式
	/// </summary>
	/// <param name="cell">单元格</param>
	/// <param name="value">值</param>
	/// <param name="isEmpty">值是否为空</param>
	/// <param name="defaultValue">默认值</param>
	/// <param name="buffer">写入参数</param>
	/// <param name="column">列序号</param>
	/// <param name="formatCache">格式是否含数字格式的缓存</param>
	internal static void WriteCellValue(Cell3 cell, object value, bool isEmpty, object defaultValue, CellDataBuffer buffer, int column, Hashtable formatCache)
	{
		if (null == cell)
			return;

		// An empty value is replaced by the column's default, which may itself be null.
		if (isEmpty)
			cell.SetObject(defaultValue);
		else if (buffer.IsTextMode() && value is string)
			cell.SetStringValue((string)value, true);
		else
			cell.SetObject(value);

		//列格式
		string[] formats = buffer.GetColumnFormats();
		// A non-empty column format wins over all date handling and ends the method.
		if (null != formats && column < formats.Length && null != formats[column] && formats[column] != "")
		{
			CellFormat7 columnFormat = cell.CreateRecord();
			columnFormat.SetFormatString(formats[column]);
			cell.Measure(columnFormat);
			return;
		}

		// Past this point only date values get formatting; other values keep their cell format
		// unchanged.
		if (!SheetValueHelper.IsDateValue(value))
			return;

		//日期格式
		string dateFormat = buffer.GetDateFormat();
		if (null != dateFormat && dateFormat != "")
		{
			CellFormat7 dateCellFormat = cell.CreateRecord();
			dateCellFormat.SetFormatString(dateFormat);
			cell.Measure(dateCellFormat);
			return;
		}

		// The answer is cached by the cell's computed format index, so later cells with the same
		// index skip the lookup below.
		int formatIndex = cell.ComputeIndex();
		bool hasFormat;
		if (null != formatCache[formatIndex])
		{
			hasFormat = (bool)formatCache[formatIndex];
		}
		else
		{
			RowCollection styles = cell.GetWorkbook().GetRowCollection();
			CellFormat7 format;
			// An index that is negative or past the format count falls back to format 15.
			if (formatIndex < 0 || formatIndex > styles.GetFormats().Count)
				format = styles.GetFormats().GetFormat(15);
			else
				format = styles.GetFormats().GetFormat(formatIndex);

			// A format counts as set when it has a non-zero format index or a non-empty format
			// string.
			if (format.GetFormatIndex() != 0)
				hasFormat = true;
			else if (null == format.GetFormatString())
				hasFormat = false;
			else
				hasFormat = format.GetFormatString() != "";
			formatCache[formatIndex] = hasFormat;
		}

		// Only date cells with no format set get format index 14; cells that already have one keep
		// it.
		if (!hasFormat)
		{
			CellFormat7 defaultDateFormat = cell.CreateRecord();
			defaultDateFormat.SetFormatIndex(14);
			cell.Measure(defaultDateFormat);
		}
	}
	#endregion
}
