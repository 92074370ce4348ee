/*
 * Converts stored default sizes to and from display units, and copies a rectangular range of cells
 * into a System.Data DataTable. The size setters round their input and store it either through
 * Commit, which also sets the dirty flag, or through DefaultRowHeight, flag bit 1 and the nodes
 * collection; the getters convert back using values from Settings(). Each table builder first
 * creates columns, typed from a defaults array, from the cells of the first row, or by
 * SetColumnType, then adds DataRows and places each cell's value according to its value-type code
 * and the column's DataType. With hasHeaders, BuildNamedTable builds a transposed table through
 * FillRows, where each sheet row becomes a column.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Data;

internal partial class BlockTable : IEnumerable
{
    public void SetScaled(int value)
    {
        Commit(RangeHelper.babm((double)value, this.Settings()));
    }

    public double Scaled()
    {
        return this.Cells().apxw();
    }

    public void SetRounded(double value)
    {
        // Accepts only values from 0 up to but not including 256; NaN also fails both comparisons
        // and is ignored.
        if (!(value >= 0.0) || !(value < 256.0))
        {
            return;
        }
        double num = value;
        // The value is snapped to a whole pixel count and then turned back into units with two
        // decimals, so the stored value always matches a pixel width.
        int num2 = this.Settings().svv();
        int padding = 5;
        int pixels;
        if (num >= 1.0)
        {
            // Example with num2 = 7 and value 8.43: pixels = (int)(9.43*7 + 5 + 0.5) = 71, then
            // num = (int)((71-5-7)*100/7 + 0.5)/100 = 8.43.
            pixels = (int)((num + 1.0) * num2 + padding + 0.5);
            num = (int)((pixels - padding - num2) * 100.0 / num2 + 0.5) / 100.0;
        }
        else
        {
            // Below one unit the padding is part of the scale. With num2 = 7 and value 0.5: pixels
            // = (int)(0.5*12 + 0.5) = 6, so num = (int)(6*100/12 + 0.5)/100 = 0.5.
            pixels = (int)(num * (num2 + padding) + 0.5);
            num = (int)(pixels * 100.0 / (num2 + padding) + 0.5) / 100.0;
        }
        this.Commit(num);
    }

	internal void Commit(double value)
	{
		// The flag is set before the value is handed to blocks, and IsDirty reports it.
		this.dirty = true;
		this.blocks.apxv(value);
	}

    internal bool IsDirty()
    {
        return this.dirty;
    }

    public double PointsPerUnit()
    {
        // Bit 1 is set by SetPoints. When it is set, DefaultRowHeight, held in twentieths of a
        // point, is returned exactly.
        if ((this.flags & 1) != 0)
        {
            return this.DefaultRowHeight / 20.0;
        }
        // Otherwise the height is rounded up to a whole device pixel. With svy = 96 and
        // DefaultRowHeight = 290: 14.5 pt gives 19.33 px, which rounds up to 20 px and is returned
        // as 15 pt.
        return Math.Ceiling(this.DefaultRowHeight / 20.0 * (double)this.Settings().svy() / 72.0) * 72.0 / (double)this.Settings().svy();
    }

    public void SetPoints(double value)
    {
        // Values outside 0 to 409.5 are ignored without an error; the largest stored value is
        // 409.5*20 = 8190.
        if (value <= 409.5 && value >= 0.0)
        {
            this.DefaultRowHeight = (int)(value * 20.0 + 0.5);
            this.nodes.viw(this.DefaultRowHeight, false);
            this.flags |= 1;
        }
    }

	public int Pixels()
	{
		// Rounds half up to whole pixels using stx() as the pixels per inch.
		return (int)(0.5 + this.PointsPerUnit() * (double)this.Settings().stx() / 72.0);
	}

	public void SetPixels(int value)
	{
		// The conversion runs in float before it is widened, then goes through the range check in
		// SetPoints.
		this.SetPoints((double)((float)value * 72f / (float)this.Settings().stx()));
	}

	public DataTable BuildTable(int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
	{
		DataTable dataTable = new DataTable();
		// All columns must exist before any row is added, because values are placed by index i -
		// firstColumn.
		this.FillTable(dataTable, firstRow, firstColumn, rowCount, columnCount, columnDefaults);
		for (int num = firstRow; num < firstRow + rowCount; num++)
		{
			DataRow dataRow = dataTable.NewRow();
			// A DataRow is added even for a missing sheet row, so output rows stay aligned with
			// sheet rows and there are always rowCount of them.
			dataTable.Rows.Add(dataRow);
			Row2 row = this.afqt().viw(num, true, false);
			if (row == null)
			{
				continue;
			}
			for (int i = firstColumn; i < firstColumn + columnCount; i++)
			{
				Cell2 cell = row.ajbw(i);
				if (cell == null)
				{
					continue;
				}
				CellValueType2 valueType = cell.tse();
				// For value codes 2, 5 and 6, an empty text is not written, so the column's
				// DefaultValue or DBNull stays. Code 1 becomes a DateTime only when the column is
				// typed DateTime.
				switch ((int)valueType)
				{
				case 0:
					dataRow[i - firstColumn] = cell.tss();
					break;
				case 2:
				case 5:
				case 6:
				{
					string text = cell.tsj();
					if (!string.IsNullOrEmpty(text))
					{
						dataRow[i - firstColumn] = text;
					}
					break;
				}
				case 1:
					if ((object)dataTable.Columns[i - firstColumn].DataType != typeof(DateTime))
					{
						dataRow[i - firstColumn] = cell.tsj();
					}
					else
					{
						dataRow[i - firstColumn] = cell.trs();
					}
					break;
				case 4:
				{
					// For numeric cells the column type chooses the getter; a column of any type
					// not handled here keeps its default for that cell.
					TypeCode typeCode = Type.GetTypeCode(dataTable.Columns[i - firstColumn].DataType);
					if (typeCode == TypeCode.Int32)
					{
						dataRow[i - firstColumn] = cell.tsp();
						break;
					}
					switch (typeCode)
					{
					case TypeCode.Double:
						dataRow[i - firstColumn] = cell.tsq();
						break;
					case TypeCode.DateTime:
						dataRow[i - firstColumn] = cell.trs();
						break;
					case TypeCode.String:
					{
						string text = cell.tsj();
						if (text != null)
						{
							dataRow[i - firstColumn] = text;
						}
						else
						{
							dataRow[i - firstColumn] = cell.tsq().ToString();
						}
						break;
					}
					}
					break;
				}
				}
			}
		}
		return dataTable;
	}

	private void FillTable(DataTable table, int firstRow, int firstColumn, int rowCount, int columnCount, object[] columnDefaults)
	{
		for (int i = 0; i < columnCount; i++)
		{
			DataColumn dataColumn = new DataColumn();
			// A short array or a null entry gives a string column. Otherwise the entry's runtime
			// type sets DataType, and the entry becomes every new row's default.
			if (columnDefaults.Length > i && columnDefaults[i] != null)
			{
				dataColumn.DataType = columnDefaults[i].GetType();
				dataColumn.DefaultValue = columnDefaults[i];
			}
			else
			{
				dataColumn.DataType = typeof(string);
			}
			table.Columns.Add(dataColumn);
		}
	}

	public DataTable BuildTableRange(int firstRow, int firstColumn, int rowCount, int columnCount)
	{
		// Zero counts are rejected before the range is passed to babo as inclusive end corners.
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 0));
		}
		RangeHelper.babo(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		DataTable dataTable = new DataTable();
		Row2 row = this.afqt().viw(firstRow, true, false);
		// With no first row, every column is a string. Otherwise each column is typed from its
		// cell in the first row; columns without a cell keep the DataColumn default type.
		if (row == null)
		{
			for (int j = 0; j < columnCount; j++)
			{
				dataTable.Columns.Add();
				dataTable.Columns[j].DataType = typeof(string);
			}
		}
		else
		{
			for (int c = firstColumn; c < firstColumn + columnCount; c++)
			{
				dataTable.Columns.Add();
				Cell2 headerCell = row.ajbw(c);
				if (headerCell != null)
				{
					this.SetColumnType(dataTable, c - firstColumn, headerCell);
				}
			}
		}
		// The loop starts at firstRow, so the row used for column types is also copied as data.
		for (int num = firstRow; num < firstRow + rowCount; num++)
		{
			DataRow dataRow = dataTable.NewRow();
			dataTable.Rows.Add(dataRow);
			row = this.afqt().viw(num, true, false);
			if (row == null)
			{
				continue;
			}
			for (int k = firstColumn; k < firstColumn + columnCount; k++)
			{
				Cell2 cell = row.ajbw(k);
				if (cell == null)
				{
					continue;
				}
				CellValueType2 valueType = cell.tse();
				switch ((int)valueType)
				{
				case 0:
					dataRow[k - firstColumn] = cell.tss();
					break;
				case 2:
				case 5:
				case 6:
				{
					string text = cell.tsj();
					if (!string.IsNullOrEmpty(text))
					{
						dataRow[k - firstColumn] = text;
					}
					break;
				}
				case 1:
					if ((object)dataTable.Columns[k - firstColumn].DataType != typeof(DateTime))
					{
						dataRow[k - firstColumn] = cell.tsj();
					}
					else
					{
						dataRow[k - firstColumn] = cell.trs();
					}
					break;
				// Same mapping as SetCellValue: double, int and string columns take their matching
				// getter, and any other column type receives trs().
				case 4:
					if ((object)dataTable.Columns[k - firstColumn].DataType == typeof(double))
					{
						dataRow[k - firstColumn] = cell.tsq();
					}
					else if ((object)dataTable.Columns[k - firstColumn].DataType == typeof(int))
					{
						dataRow[k - firstColumn] = cell.tsp();
					}
					else if ((object)dataTable.Columns[k - firstColumn].DataType == typeof(string))
					{
						dataRow[k - firstColumn] = cell.tsq().ToString();
					}
					else
					{
						dataRow[k - firstColumn] = cell.trs();
					}
					break;
				}
			}
		}
		return dataTable;
	}

	public DataTable BuildNamedTable(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders, bool useDefaultBuilder)
	{
		// With useDefaultBuilder set, hasHeaders is passed as the last argument of the BuildTable
		// overload.
		if (useDefaultBuilder)
		{
			return this.BuildTable(firstRow, firstColumn, rowCount, columnCount, hasHeaders);
		}
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 13));
		}
		RangeHelper.babo(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
		DataTable dataTable = new DataTable();
		if (hasHeaders)
		{
			if (16383 != firstColumn)
			{
				// Column firstColumn holds the headers, so data comes from the remaining
				// columnCount - 1 columns. useDefaultBuilder is false on this path, so FillRows
				// takes its transposed branch.
				this.FillRows(dataTable, firstRow, firstColumn + 1, rowCount, columnCount - 1, useDefaultBuilder);
				int j = 0;
				// FillRows made one DataColumn per sheet row, so column j is named from the header
				// cell of sheet row firstRow + j.
				int num2 = firstRow;
				while (num2 < firstRow + rowCount)
				{
					DataColumn dataColumn = dataTable.Columns[j];
					Cell2 cell = this.afqo(num2, firstColumn, false);
					dataColumn.ColumnName = cell.tsj();
					j++;
					num2++;
				}
				return dataTable;
			}
			// When firstColumn is 16383 the table gets only named columns, one per sheet row, and
			// no DataRows.
			dataTable = new DataTable();
			int num = firstRow;
			while (num < firstRow + rowCount)
			{
				DataColumn dataColumn = dataTable.Columns.Add();
				Cell2 cell = this.afqo(num, firstColumn, false);
				dataColumn.ColumnName = cell.tsj();
				num++;
			}
		}
		else
		{
			dataTable = new DataTable();
			this.FillRows(dataTable, firstRow, firstColumn, rowCount, columnCount, useDefaultBuilder);
		}
		return dataTable;
	}

	private void SetColumnType(DataTable table, int columnIndex, Cell2 cell)
	{
		CellComment style = cell.tsv();
		CellValueType2 valueType = cell.tse();
		switch ((int)valueType)
		{
		// Code 3 becomes DateTime only when the style's anzj() is true. Codes not listed leave the
		// column type unchanged.
		case 3:
			if (style.anzj())
			{
				table.Columns[columnIndex].DataType = typeof(DateTime);
			}
			return;
		case 1:
			table.Columns[columnIndex].DataType = typeof(DateTime);
			return;
		case 4:
			// Decides between double and int by the boxed runtime type that ttv() returns.
			if (cell.ttv() is double)
			{
				table.Columns[columnIndex].DataType = typeof(double);
			}
			else
			{
				table.Columns[columnIndex].DataType = typeof(int);
			}
			return;
		case 0:
			table.Columns[columnIndex].DataType = typeof(bool);
			return;
		case 5:
			table.Columns[columnIndex].DataType = typeof(string);
			return;
		}
	}

	private void SetCellValue(DataTable table, DataRow dataRow, int columnIndex, Cell2 cell)
	{
		CellValueType2 valueType = cell.tse();
		switch ((int)valueType)
		{
		case 1:
			if ((object)table.Columns[columnIndex].DataType != typeof(DateTime))
			{
				dataRow[columnIndex] = cell.tsj();
			}
			else
			{
				dataRow[columnIndex] = cell.trs();
			}
			return;
		case 4:
			if ((object)table.Columns[columnIndex].DataType == typeof(double))
			{
				dataRow[columnIndex] = cell.tsq();
			}
			else if ((object)table.Columns[columnIndex].DataType == typeof(int))
			{
				dataRow[columnIndex] = cell.tsp();
			}
			else if ((object)table.Columns[columnIndex].DataType == typeof(string))
			{
				dataRow[columnIndex] = cell.tsq().ToString();
			}
			else
			{
				dataRow[columnIndex] = cell.trs();
			}
			return;
		case 2:
		case 5:
		case 6:
		{
			string text = cell.tsj();
			if (!string.IsNullOrEmpty(text))
			{
				dataRow[columnIndex] = text;
			}
			return;
		}
		case 0:
			dataRow[columnIndex] = cell.tss();
			return;
		}
	}

	private void FillRows(DataTable table, int firstRow, int firstColumn, int rowCount, int columnCount, bool columnsOnly)
	{
		// With columnsOnly, only the columns are created and typed, and no DataRows are added.
		if (columnsOnly)
		{
			Row2 headerRow = this.afqt().viw(firstRow, true, false);
			for (int column = firstColumn; column < firstColumn + columnCount; column++)
			{
				table.Columns.Add();
				if (headerRow == null)
				{
					continue;
				}
				Cell2 headerCell = headerRow.ajbw(firstColumn);
				if (headerCell != null)
				{
					this.SetColumnType(table, column - firstColumn, headerCell);
				}
			}
			return;
		}
		// Transposed layout, in which each sheet row becomes a DataColumn typed from that row's
		// cell in firstColumn.
		for (int row = firstRow; row < firstRow + rowCount; row++)
		{
			table.Columns.Add();
			Row2 typeRow = this.afqt().viw(row, true, false);
			if (typeRow == null)
			{
				continue;
			}
			Cell2 typeCell = typeRow.ajbw(firstColumn);
			if (typeCell != null)
			{
				this.SetColumnType(table, row - firstRow, typeCell);
			}
		}
		// Each sheet column becomes one DataRow. Example: rows 2 to 4 and columns 1 to 3 give
		// three columns and three rows, and cell (3, 2) lands in DataRow 1 at column index 1.
		for (int column = firstColumn; column < firstColumn + columnCount; column++)
		{
			DataRow dataRow = table.NewRow();
			for (int row = firstRow; row < firstRow + rowCount; row++)
			{
				// Cells here are read through nodes.viw by row and column, not through afqt().
				Cell2 cell = this.nodes.viw(row, column, true, false, false);
				if (cell != null)
				{
					this.SetCellValue(table, dataRow, row - firstRow, cell);
				}
			}
			table.Rows.Add(dataRow);
		}
	}
}
