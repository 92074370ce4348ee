using System.Collections;

/// <summary>
/// Collection of the cell records that belong to a worksheet.
/// </summary>
internal class MergedRangeCollection : CollectionBase
{
	private Worksheet2 sheet;
	private Hashtable keyIndex;

	internal MergedRangeCollection(Worksheet2 sheet)
	{
		this.sheet = sheet;
	}

	internal Worksheet2 Sheet
	{
		get
		{
			return this.sheet;
		}
	}

	/// <summary>
	/// Adds a record to the collection and remembers its index under the given key.
	/// </summary>
	/// <param name="record">the record to add</param>
	/// <param name="key">the key of the record</param>
	internal void AddAndIndex(CellValue4 record, int key)
	{
		this.InnerList.Add(record);
		if (this.keyIndex == null)
		{
			this.keyIndex = new Hashtable();
		}
		this.keyIndex[key] = this.InnerList.Count - 1;
	}

	/// <summary>
	/// 让Hashtable不至于佔用太多的内存
	/// </summary>
	internal void ClearIndex()
	{
		this.keyIndex = null;
	}

	/// <summary>
	/// Finds a record using its key in the collection.
	/// </summary>
	/// <param name="key">the key of the record</param>
	/// <returns>the record</returns>
	internal CellValue4 GetByKey(int key)
	{
		int index = (int)this.keyIndex[key];
		return (CellValue4)this.InnerList[index];
	}

	/// <summary>
	/// Finds a record using its row and column or creates one if it is not found in the collection.
	/// </summary>
	/// <param name="row">the row of the record</param>
	/// <param name="column">the column of the record</param>
	/// <returns>the index of the record in the collection</returns>
	public int FindOrAdd(int row, int column)
	{
		NameValidator.ValidateCell(row, column);
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			CellValue4 record = (CellValue4)this.InnerList[i];
			if (row == record.GetRow() && column == record.GetColumn())
			{
				return i;
			}
		}
		CellValue4 created = new CellValue4(this, row, column);
		created.Initialize();
		this.InnerList.Add(created);
		this.sheet.GetShapes().AddShape(created.GetShape());
		return this.InnerList.Count - 1;
	}

	/// <summary>
	/// Finds a record using the address or creates one if it is not found in the collection.
	/// </summary>
	/// <param name="address">the address of the record</param>
	/// <returns>the index of the record in the collection</returns>
	public int FindOrAddByAddress(string address)
	{
		int row;
		int column;
		DateConverter.ParseCellAddress(address, out row, out column);
		return this.FindOrAdd(row, column);
	}

	internal int AddFromAddress(string address)
	{
		int row;
		int column;
		DateConverter.ParseCellAddress(address, out row, out column);
		CellValue4 record = new CellValue4(this, row, column);
		record.Initialize();
		this.InnerList.Add(record);
		this.sheet.GetShapes().AddShape(record.GetShape());
		return this.InnerList.Count - 1;
	}

	/// <summary>
	/// Gets a record from the collection.
	/// </summary>
	public CellValue4 this[int index]
	{
		get
		{
			return (CellValue4)this.InnerList[index];
		}
	}

	/// <summary>
	/// Gets a record from the collection.
	/// </summary>
	/// <param name="address">the address of the record</param>
	/// <returns>the record, or null when there is none</returns>
	public CellValue4 this[string address]
	{
		get
		{
			int row;
			int column;
			DateConverter.ParseCellAddress(address, out row, out column);
			for (int i = 0; i < this.InnerList.Count; i++)
			{
				CellValue4 record = (CellValue4)this.InnerList[i];
				if (row == record.GetRow() && column == record.GetColumn())
				{
					return record;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gets a record from the collection.
	/// </summary>
	/// <param name="row">the row of the record</param>
	/// <param name="column">the column of the record</param>
	/// <returns>the record, or null when there is none</returns>
	public CellValue4 this[int row, int column]
	{
		get
		{
			NameValidator.ValidateCell(row, column);
			for (int i = 0; i < this.InnerList.Count; i++)
			{
				CellValue4 record = (CellValue4)this.InnerList[i];
				if (row == record.GetRow() && column == record.GetColumn())
				{
					return record;
				}
			}
			return null;
		}
	}

	internal void Append(CellValue4 record)
	{
		this.InnerList.Add(record);
	}

	internal void Remove(CellValue4 record)
	{
		this.InnerList.Remove(record);
	}

	/// <summary>
	/// Removes a record from the collection.
	/// </summary>
	/// <param name="address">the address of the record</param>
	public void RemoveByAddress(string address)
	{
		int row;
		int column;
		DateConverter.ParseCellAddress(address, out row, out column);
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (record.GetRow() == row && record.GetColumn() == column)
			{
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
			}
		}
	}

	/// <summary>
	/// Removes a record from the collection.
	/// </summary>
	/// <param name="row">the row of the record</param>
	/// <param name="column">the column of the record</param>
	public void RemoveAtPosition(int row, int column)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (record.GetRow() == row && record.GetColumn() == column)
			{
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
			}
		}
	}

	/// <summary>
	/// Removes all records from the collection.
	/// </summary>
	public void ClearAll()
	{
		this.InnerList.Clear();
		ItemList2 shapes = this.sheet.GetShapes();
		for (int i = shapes.Count - 1; i >= 0; i--)
		{
			if (shapes.GetItem(i).GetAlignment() == NodeKind.CellRecord)
			{
				shapes.RemoveShapeAt(i);
			}
		}
	}

	/// <summary>
	/// Copies the records of the source range into the destination range.
	/// </summary>
	/// <param name="source">source range</param>
	/// <param name="destination">destination range</param>
	/// <param name="transpose">whether rows and columns are swapped</param>
	internal void CopyRange(CellRange3 source, CellRange3 destination, bool transpose)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (record.GetRow() < destination.Bounds.Left || record.GetRow() > destination.Bounds.Right
				|| record.GetColumn() < destination.Bounds.Top || record.GetColumn() > destination.Bounds.Bottom)
			{
				continue;
			}
			this.Sheet.GetShapes().RemoveShape(record.GetShape());
			i--;
		}

		for (int j = 0; j < source.Workbook.GetMergedRanges().Count; j++)
		{
			CellValue4 sourceRecord = source.Workbook.GetMergedRanges()[j];
			if (sourceRecord.GetRow() < source.Bounds.Left || sourceRecord.GetRow() > source.Bounds.Right
				|| sourceRecord.GetColumn() < source.Bounds.Top || sourceRecord.GetColumn() > source.Bounds.Bottom)
			{
				continue;
			}
			int rowOffset = sourceRecord.GetRow() - source.Bounds.Left;
			int columnOffset = sourceRecord.GetColumn() - source.Bounds.Top;
			if (transpose)
			{
				int temp = rowOffset;
				rowOffset = columnOffset;
				columnOffset = temp;
			}
			int index = this.FindOrAdd(destination.Bounds.Left + rowOffset, destination.Bounds.Top + columnOffset);
			CellValue4 target = this[index];
			target.CopyFrom(sourceRecord);
		}
	}

	/// <summary>
	/// Copies the records of a column block of another collection to a column block of this one.
	/// </summary>
	/// <param name="source">the collection to copy from</param>
	/// <param name="sourceColumn">first source column</param>
	/// <param name="destColumn">first destination column</param>
	/// <param name="columnCount">number of columns</param>
	internal void MoveRangesFrom(MergedRangeCollection source, int sourceColumn, int destColumn, int columnCount)
	{
		int sourceEnd = sourceColumn + columnCount - 1;
		int destEnd = destColumn + columnCount - 1;
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = (CellValue4)this.InnerList[i];
			if (record.GetColumn() < destColumn || record.GetColumn() > destEnd)
			{
				continue;
			}
			this.sheet.GetShapes().RemoveShape(record.GetShape());
			i--;
		}

		int count = source.Count;
		for (int j = 0; j < count; j++)
		{
			CellValue4 sourceRecord = (CellValue4)source.InnerList[j];
			if (sourceRecord.GetColumn() < sourceColumn || sourceRecord.GetColumn() > sourceEnd)
			{
				continue;
			}
			int offset = sourceRecord.GetColumn() - sourceColumn;
			int index = this.FindOrAdd(sourceRecord.GetRow(), destColumn + offset);
			CellValue4 target = this[index];
			target.GetContent().CopyFrom(sourceRecord.GetContent());
		}
	}

	/// <summary>
	/// Shifts the records after rows were inserted or deleted.
	/// </summary>
	/// <param name="row">the first row that was inserted or deleted</param>
	/// <param name="count">the number of rows, negative when rows were deleted</param>
	internal void ShiftRowRanges(int row, int count)
	{
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (row > record.GetRow())
			{
				continue;
			}
			if (count < 0 && record.GetRow() < row - count)
			{
				this.RemoveAt(i);
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
				continue;
			}
			if (record.GetRow() + count > 1048575)
			{
				throw new FormulaException(ErrorCode3.NullPointerException, "空指针异常");
			}
			record.SetRow(record.GetRow() + count);
			if (record.GetShape().GetMode() != 0)
			{
				continue;
			}
			File2 shape = record.GetShape();
			int end;
			if (count < 0)
			{
				end = row - count;
			}
			else
			{
				end = row + count;
			}
			int height = shape.MeasureRange(row, 0, end, 0);
			UnitScale scale = record.GetShape().Commands.GetScale();
			if (count >= 0)
			{
				scale.SetRowOffset(scale.GetRowOffset() + height);
			}
			else
			{
				scale.SetRowOffset(scale.GetRowOffset() - height);
			}
		}
	}

	/// <summary>
	/// Shifts the records after columns were inserted or deleted.
	/// </summary>
	/// <param name="column">the first column that was inserted or deleted</param>
	/// <param name="count">the number of columns, negative when columns were deleted</param>
	internal void ShiftColumnRanges(int column, int count)
	{
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (column > record.GetColumn())
			{
				continue;
			}
			if (count < 0 && column - count > record.GetColumn())
			{
				this.RemoveAt(i);
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
			}
			if (record.GetColumn() + count > 16383)
			{
				throw new FormulaException(ErrorCode3.NullPointerException, "列数不能小于当前数");
			}
			record.SetColumn(record.GetColumn() + count);
			if (record.GetShape().GetMode() != 0)
			{
				continue;
			}
			File2 shape = record.GetShape();
			int end;
			if (count < 0)
			{
				end = column - count;
			}
			else
			{
				end = column + count;
			}
			int width = shape.ComputeRangeWidth(column, 0, end, 0);
			UnitScale scale = record.GetShape().Commands.GetScale();
			if (count >= 0)
			{
				scale.SetColumnOffset(scale.GetColumnOffset() + width);
			}
			else
			{
				scale.SetColumnOffset(scale.GetColumnOffset() - width);
			}
		}
	}

	/// <summary>
	/// Moves the records of a range after cells were inserted or deleted.
	/// </summary>
	/// <param name="bounds">the affected range</param>
	/// <param name="count">the distance to move</param>
	/// <param name="kind">the kind of move</param>
	internal void SetBorder(CellBounds bounds, int count, ItemKind kind)
	{
		switch (kind)
		{
			case ItemKind.InsertDown:
				this.ShiftCellsDown(bounds, count, kind);
				return;

			case ItemKind.DeleteLeft:
				this.DeleteCellsShiftLeft(bounds, count, kind);
				return;

			case ItemKind.InsertRight:
				this.ShiftCellsRight(bounds, count, kind);
				return;

			case ItemKind.DeleteUp:
				this.DeleteCellsShiftUp(bounds, count, kind);
				return;
		}
	}

	/// <summary>
	/// Removes the records of deleted cells and moves the records to their right to the left.
	/// </summary>
	/// <param name="bounds">the deleted range</param>
	/// <param name="count">the distance to move</param>
	/// <param name="kind">the kind of move</param>
	private void DeleteCellsShiftLeft(CellBounds bounds, int count, ItemKind kind)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			int row = record.GetRow();
			int column = record.GetColumn();
			if (row < bounds.Left || row > bounds.Right || column < bounds.Top)
			{
				continue;
			}
			if (column <= bounds.Bottom)
			{
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
				continue;
			}
			record.SetColumn(record.GetColumn() - count);
			int right = record.GetShape().GetEndX() - count;
			if (right < 0)
			{
				right = 0;
			}
			record.GetShape().SetRight(right);
		}
	}

	/// <summary>
	/// Removes the records of deleted cells and moves the records below them up.
	/// </summary>
	/// <param name="bounds">the deleted range</param>
	/// <param name="count">the distance to move</param>
	/// <param name="kind">the kind of move</param>
	private void DeleteCellsShiftUp(CellBounds bounds, int count, ItemKind kind)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			int row = record.GetRow();
			int column = record.GetColumn();
			if (column < bounds.Top || column > bounds.Bottom || row < bounds.Left)
			{
				continue;
			}
			if (row <= bounds.Right)
			{
				this.sheet.GetShapes().RemoveShape(record.GetShape());
				i--;
				continue;
			}
			record.SetRow(row - count);
			int left = record.GetShape().GetStartX() - count;
			if (left < 0)
			{
				left = 0;
			}
			record.GetShape().SetLeft(left);
		}
	}

	/// <summary>
	/// Moves the records of a range to the right after cells were inserted.
	/// </summary>
	/// <param name="bounds">the inserted range</param>
	/// <param name="count">the distance to move</param>
	/// <param name="kind">the kind of move</param>
	private void ShiftCellsRight(CellBounds bounds, int count, ItemKind kind)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (record.GetRow() < bounds.Left || record.GetRow() > bounds.Right || record.GetColumn() < bounds.Top)
			{
				continue;
			}
			record.SetColumn(record.GetColumn() + count);
			if (record.GetShape().GetMode() != 0)
			{
				continue;
			}
			int width = record.GetShape().ComputeRangeWidth(bounds.Top, 0, bounds.Top + count, 0);
			UnitScale scale = record.GetShape().Commands.GetScale();
			scale.SetColumnOffset(scale.GetColumnOffset() + width);
		}
	}

	/// <summary>
	/// Moves the records of a range down after cells were inserted.
	/// </summary>
	/// <param name="bounds">the inserted range</param>
	/// <param name="count">the distance to move</param>
	/// <param name="kind">the kind of move</param>
	private void ShiftCellsDown(CellBounds bounds, int count, ItemKind kind)
	{
		for (int i = 0; i < this.Count; i++)
		{
			CellValue4 record = this[i];
			if (record.GetRow() < bounds.Left || record.GetColumn() < bounds.Top || record.GetColumn() > bounds.Bottom)
			{
				continue;
			}
			record.SetRow(record.GetRow() + count);
			if (record.GetShape().GetMode() != 0)
			{
				continue;
			}
			int height = record.GetShape().MeasureRange(bounds.Left, 0, bounds.Left + count, 0);
			UnitScale scale = record.GetShape().Commands.GetScale();
			scale.SetRowOffset(scale.GetRowOffset() + height);
		}
	}
}
