/// <summary>
/// Presents a rectangular cell area as an array whose rows continue across sheets: when the index
/// spans several sheets, row numbers past the first sheet's height address the same rectangle on
/// later sheets. The constructor derives the area's size, and the element accessors map an array
/// position to a sheet and cell for reading. Row and column views are new, narrower views over the
/// same storage.
/// </summary>
internal class MatrixView : ArrayViewBase
{
	public MatrixView(ArrayStorage storage, AreaRange range)
	{
		this.storage = storage;
		firstRow = range.GetFirstRow();
		firstColumn = range.GetFirstColumn();
		rowCount = range.GetLastRow() - firstRow + 1;
		columnCount = range.GetLastColumn() - firstColumn + 1;
		index = range.GetIndex();
		// Rows on later sheets are stacked after the first sheet's rows, so a 3-row area over
		// sheets 2..4 gives 9.
		if (index.FirstSheet < index.LastSheet)
		{
			elementCount = rowCount * (index.LastSheet - index.FirstSheet + 1);
		}
		else
		{
			elementCount = rowCount;
		}
	}

	public override ValueKind Kind
	{
		get
		{
			return ValueKind.Area;
		}
	}

	public override FormulaToken GetElement(int row, int column)
	{
		// A single-row, single-sheet or single-column view broadcasts that row or column to every
		// requested position.
		if (elementCount == 1)
		{
			row = 0;
		}
		if (columnCount == 1)
		{
			column = 0;
		}
		int sheet;
		if (row >= rowCount)
		{
			// With rowCount 3 and FirstSheet 2, row 7 gives sheet 4 and row 1 on it.
			sheet = index.FirstSheet + row / rowCount;
			row %= rowCount;
		}
		else
		{
			sheet = index.FirstSheet;
		}
		return ElementReader.Read(AreaBuilder.Build(storage.GetBook(), index.Source, sheet, firstRow + row, firstColumn + column), storage);
	}

	public override Expression GetRow(int row)
	{
		if (elementCount == 1)
		{
			return this;
		}
		ArrayIndex rowIndex;
		if (elementCount <= rowCount)
		{
			rowIndex = index;
		}
		else
		{
			// Each row view is confined to the one sheet that holds the requested row.
			ushort sheet = (ushort)(index.FirstSheet + row / rowCount);
			rowIndex = new ArrayIndex(index.Source, sheet, sheet);
			row %= rowCount;
		}
		int rowNumber = firstRow + row;
		return new MatrixView(storage, new AreaRange(rowIndex, rowNumber, firstColumn, rowNumber, firstColumn + columnCount - 1));
	}

	public override Expression GetColumn(int column)
	{
		if (columnCount == 1)
		{
			return this;
		}
		int columnNumber = firstColumn + column;
		// The column view keeps the full sheet span, so it still stacks rows across sheets.
		return new MatrixView(storage, new AreaRange(index, firstRow, columnNumber, firstRow + rowCount - 1, columnNumber));
	}
}
