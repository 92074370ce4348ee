/*
 * Moves cell data between the sheet's rows and ADO.NET DataTables in both directions. FillTable
 * reads a block of sheet rows into a caller-built table, converting each cell to its column's
 * type, and preserveTypes decides whether a cell that does not fit throws or is left unset.
 * BuildTable and BuildEmptyTable create new tables whose columns all hold the cells' text.
 * BuildTable can also take column names from the first row. The remaining methods wrap a table,
 * view or reader in a RecordInput for RecordTableBuilder.Import, or forward a table to
 * WriteDataTable.
 */
using System;
using System.Collections;
using System.Data;

internal partial class RecordTable3 : IEnumerable
{
	public void FillTable(DataTable tbl, int currentFirstRow, int[] columnsArray, int rowCount, bool isColumn, bool preserveTypes)
	{
		// strict is the inverse of preserveTypes. When it is true, a cell that cannot be stored in
		// its column's type raises a FormulaException. When it is false, that field is simply left
		// unset.
		bool strict = !preserveTypes;
		if (rowCount == 0)
		{
			throw new ArgumentException("");
		}
		if (tbl.Columns.Count == 0)
		{
			throw new ArgumentException("");
		}
		CellRow sheetRow = null;
		// With isColumn, the first row supplies column names, and columnsArray[c] picks the sheet
		// column that names table column c. For that reason columnsArray must not be longer than
		// tbl.Columns.
		if (isColumn)
		{
			sheetRow = GetRows().GetRow(currentFirstRow, true, false);
			if (sheetRow != null)
			{
				for (int c = 0; c < columnsArray.Length; c++)
				{
					DataColumn column = tbl.Columns[c];
					Cell4 header = sheetRow.GetCell(columnsArray[c]);
					if (header != null)
					{
						column.ColumnName = header.Text();
					}
				}
			}
			// Because the start moves down, rowCount counts data rows only. For example, a first
			// row of 5 with rowCount 3 reads rows 6 to 8.
			currentFirstRow++;
		}
		for (int i = currentFirstRow; i < currentFirstRow + rowCount; i++)
		{
			DataRow dataRow = tbl.NewRow();
			sheetRow = GetRows().GetRow(i, true, false);
			// A missing sheet row is skipped without adding a DataRow, so the table can end up
			// with fewer than rowCount new rows.
			if (sheetRow == null)
			{
				continue;
			}
			for (int n = 0; n < columnsArray.Length; n++)
			{
				Cell4 cell = sheetRow.GetCell(columnsArray[n]);
				if (cell == null)
				{
					continue;
				}
				// A blank cell throws only in strict mode and only for a column that forbids
				// DBNull. Otherwise the field keeps its default value.
				if (cell.GetKind() == CellKind6.Blank)
				{
					if (!tbl.Columns[n].AllowDBNull && Type.GetTypeCode(tbl.Columns[n].DataType) != TypeCode.DBNull && strict)
					{
						throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
					}
					continue;
				}
				CellKind6 kind;
				double value;
				string text;
				// The conversion is chosen by the column's TypeCode. Any type not listed below
				// leaves the field unset for every cell, with no error.
				switch (Type.GetTypeCode(tbl.Columns[n].DataType))
				{
					case TypeCode.Boolean:
						kind = cell.GetKind();
						if (kind == CellKind6.Boolean)
						{
							dataRow[n] = cell.ToBoolean();
						}
						else if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.Char:
						// Only a one-character string cell fills a Char column. Any other cell is
						// skipped without error, even in strict mode.
						if (cell.GetKind() == CellKind6.String)
						{
							text = cell.Text();
							if (text.Length == 1)
							{
								dataRow[n] = text[0];
							}
						}
						break;
					case TypeCode.Int16:
						kind = cell.GetKind();
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							value = cell.ToDouble();
							// The value must be whole and within range. For example, 3.5 fails
							// because (short)3.5 is 3, and 40000 fails the range test. The break
							// exits the switch before the strict throw.
							if (value <= 32767d && value >= -32768d && value == (short)value)
							{
								dataRow[n] = (short)value;
								break;
							}
						}
						if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.Int32:
						kind = cell.GetKind();
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							value = cell.ToDouble();
							if (value <= 2147483647d && value >= -2147483648d && value == (int)value)
							{
								dataRow[n] = (int)value;
								break;
							}
						}
						if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.Int64:
						kind = cell.GetKind();
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							value = cell.ToDouble();
							if (value <= 9.223372036854776e+18 && value >= -9.223372036854776e+18 && value == (long)value)
							{
								dataRow[n] = (long)value;
								break;
							}
						}
						if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.Double:
						kind = cell.GetKind();
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							dataRow[n] = cell.ToDouble();
						}
						else if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.Decimal:
						kind = cell.GetKind();
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							value = cell.ToDouble();
							// Unlike the integer cases, there is no whole-number test here, so a
							// fractional value such as 2.75 is kept. Only the magnitude is
							// checked.
							if (value <= 7.922816251426434e+28 && value >= -7.922816251426434e+28)
							{
								dataRow[n] = (decimal)value;
								break;
							}
						}
						if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.DateTime:
						kind = cell.GetKind();
						// Dates come only from number or formula cells through ToDateTime, so a
						// text cell that looks like a date is rejected.
						if (kind == CellKind6.Number || kind == CellKind6.Formula)
						{
							dataRow[n] = cell.ToDateTime();
						}
						else if (strict)
						{
							throw new FormulaException(ErrorCode3.Value, "" + cell.FormatPosition() + "");
						}
						break;
					case TypeCode.String:
						// A String column accepts every non-blank cell kind through its displayed
						// text.
						dataRow[n] = cell.Text();
						break;
					default:
						break;
				}
			}
			tbl.Rows.Add(dataRow);
		}
	}
	public DataTable BuildEmptyTable(int firstRow, int firstColumn, int rowsCount, int columnsCount)
	{
		if (rowsCount == 0)
		{
			throw new ArgumentException("");
		}
		if (columnsCount == 0)
		{
			throw new ArgumentException("");
		}
		// The last row and column are derived from the counts. For example, a range starting at
		// row 10 with 3 rows is checked as rows 10 to 12.
		NameValidator.CheckRange(firstRow, firstColumn, firstRow + rowsCount - 1, firstColumn + columnsCount - 1);
		DataTable table = new DataTable();
		// Every column is typed as string, and each cell found is stored as its Text().
		for (int b = firstColumn; b < firstColumn + columnsCount; b++)
		{
			table.Columns.Add();
			table.Columns[b - firstColumn].DataType = typeof(string);
		}
		CellRow sheetRow = null;
		for (int d = firstRow; d < firstRow + rowsCount; d++)
		{
			DataRow dataRow = table.NewRow();
			// The row is added before the sheet row is looked up, so a missing sheet row still
			// yields an empty DataRow, unlike in FillTable.
			table.Rows.Add(dataRow);
			sheetRow = GetRows().GetRow(d, true, false);
			if (sheetRow == null)
			{
				continue;
			}
			for (int g = firstColumn; g < firstColumn + columnsCount; g++)
			{
				Cell4 cell = sheetRow.GetCell(g);
				if (cell != null)
				{
					dataRow[g - firstColumn] = cell.Text();
				}
			}
		}
		return table;
	}
	public DataTable BuildTable(int firstRow, int firstColumn, int rowsCount, int columnsCount, bool isColumn)
	{
		if (rowsCount == 0)
		{
			throw new ArgumentException("Wrong number of columns to create.");
		}
		if (columnsCount == 0)
		{
			throw new ArgumentException("Wrong number of columns to create.");
		}
		NameValidator.CheckRange(firstRow, firstColumn, firstRow + rowsCount - 1, firstColumn + columnsCount - 1);
		if (!isColumn)
		{
			// Without a header row, the result is exactly what BuildEmptyTable gives.
			return BuildEmptyTable(firstRow, firstColumn, rowsCount, columnsCount);
		}
		DataTable table;
		// For this first row, the table gets named columns but no data rows, and its columns keep
		// the default DataType.
		if (firstRow == 1048575)
		{
			table = new DataTable();
			for (int b = firstColumn; b < firstColumn + columnsCount; b++)
			{
				DataColumn column = table.Columns.Add();
				Cell4 header = GetCell(firstRow, b, false);
				// Only a string header cell renames its column; other headers leave the default
				// column name.
				if (header.GetTypeTag() == CellKind5.String)
				{
					column.ColumnName = header.Text();
				}
			}
			return table;
		}
		// A one-row range is all header, so only empty string columns are made. Otherwise,
		// BuildEmptyTable fills the table from the rows below the header.
		if (rowsCount <= 1)
		{
			table = new DataTable();
			for (int e = firstColumn; e < firstColumn + columnsCount; e++)
			{
				table.Columns.Add();
				table.Columns[e - firstColumn].DataType = typeof(string);
			}
		}
		else
		{
			table = BuildEmptyTable(firstRow + 1, firstColumn, rowsCount - 1, columnsCount);
		}
		// g is the table column index, always equal to i minus firstColumn.
		int g = 0;
		for (int i = firstColumn; i < firstColumn + columnsCount; i++)
		{
			DataColumn column = table.Columns[g];
			Cell4 header = GetCell(firstRow, i, false);
			if (header.GetTypeTag() == CellKind5.String)
			{
				column.ColumnName = header.Text();
			}
			g++;
		}
		return table;
	}
	public int ReadRecords(RecordInput input, int firstRow, int firstColumn, ReadOptions options)
	{
		// Each Read method returns the count that Import reports for its input.
		return RecordTableBuilder.Import(input, this, firstRow, firstColumn, options);
	}
	public int ReadFromTable(DataTable dataTable, int firstRow, int firstColumn, ReadOptions options)
	{
		RecordInput input = new DataTableRecordInput(dataTable);
		return RecordTableBuilder.Import(input, this, firstRow, firstColumn, options);
	}
	public int ReadFromView(DataView dataView, int firstRow, int firstColumn, ReadOptions options)
	{
		RecordInput input = new DataViewRecordInput(dataView);
		return RecordTableBuilder.Import(input, this, firstRow, firstColumn, options);
	}
	public int ReadFromReader(IDataReader reader, int firstRow, int firstColumn, ReadOptions options)
	{
		RecordInput input = new DataReaderRecordInput(reader, -1);
		return RecordTableBuilder.Import(input, this, firstRow, firstColumn, options);
	}
	public int ReadFromAddress(DataTable tbl, bool IsColumn, string CellRange)
	{
		int row, col;
		// The cell name is parsed into a row and column, and tbl is written starting at that cell.
		DateConverter.ParseCellName(CellRange, out row, out col);
		return WriteDataTable(tbl, IsColumn, row, col);
	}
	public int ReadRange(DataTable tbl, bool IsColumn, int row, int col, bool preserveTypes, bool isTransposed)
	{
		// The full size of tbl is passed along, so every row and column is written, with no
		// explicit formats.
		return WriteDataTable(tbl, IsColumn, row, col, tbl.Rows.Count, tbl.Columns.Count, preserveTypes, null, isTransposed);
	}
}
