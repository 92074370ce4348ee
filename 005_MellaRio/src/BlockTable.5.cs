/*
 * Moves cell values between this block's row storage and System.Data tables. Export methods read
 * rows with GetRowStorage().GetRow(row, true, false) and cells with GetCell, passing over rows or
 * cells that are absent. FillTableFromRecords converts each cell to the type of a column the
 * caller already built. CreateBlankTable builds all-string columns, and BuildHeaderTable can also
 * take column names from the first row. The Fill overloads wrap a DataTable or DataView in a
 * record source, hand it to FillEngine.Import and return its int result.
 */
using System;
using System.Text;
using System.Data;
using MellaRio.Core.Spreadsheet;

internal partial class BlockTable
{
	/// <summary>
	/// Exports values from cells to the given <see cref="T:System.Data.DataTable"/>.
	/// </summary>
	/// <param name="dataTable"><see cref="T:System.Data.DataTable"/> the data is exported to.</param>
	/// <param name="startRowIndex">Zero based index of the first exported row.</param>
	/// <param name="columnIndexArray">Indices of exported columns.</param>
	/// <param name="numRows">Maximal number of exported rows.</param>
	/// <param name="exportColumnNames">Indicates if the first row holds the column names.</param>
	/// <param name="ignoreErrors">Indicates if cells that cannot be converted to the column type are skipped
	/// instead of raising an exception.</param>
	public void FillTableFromRecords(System.Data.DataTable dataTable, int startRowIndex, int[] columnIndexArray, int numRows, bool exportColumnNames, bool ignoreErrors)
	{
		// When ignoreErrors is set, a cell that cannot be converted is left unset in its DataRow
		// instead of aborting the whole export.
		bool raiseException = !ignoreErrors;
		// Only zero is rejected here; a negative numRows passes this check and the loop below then
		// runs no times.
		if (numRows == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		if (dataTable.Columns.Count == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		Row2 enm = null;
		int i;
		if (exportColumnNames)
		{
			// Header cells rename the table's columns by position i, so dataTable needs at least
			// columnIndexArray.Length columns; a missing header cell keeps the existing column
			// name.
			enm = GetRowStorage().GetRow(startRowIndex, true, false);
			if (enm != null)
			{
				for (i = 0;
					(i < columnIndexArray.Length);
					i++)
				{
					DataColumn dc = (dataTable.Columns[i]);
					Cell2 cell = enm.GetCell(columnIndexArray[i]);
					if (cell != null)
						dc.ColumnName = cell.GetString();
				}
			}
			// The index advances even when the header row is absent, so the header row is never
			// read as data.
			startRowIndex++;
		}
		i = startRowIndex;
		DataRow data_row;
		// numRows counts data rows after the header shift: start 0, numRows 5 with column names
		// gives header row 0 and data rows 1 to 5.
		while ((i < startRowIndex + numRows))
		{
			data_row = dataTable.NewRow();
			enm = GetRowStorage().GetRow(i, true, false);
			// A row missing from storage adds no DataRow, so the table can receive fewer than
			// numRows rows.
			if (enm == null)
			{
				i++;
				continue;
			}
			int col_idx;
			for (col_idx = 0;
				(col_idx < columnIndexArray.Length);
				col_idx++)
			{
				int index = columnIndexArray[col_idx];
				Cell2 cell = enm.GetCell(index);
				// A missing cell leaves that column at its DataRow default.
				if ((cell == null))
					continue;
				// A blank cell is left unset when the column allows DBNull; otherwise it throws
				// or, when errors are ignored, is skipped.
				if (cell.CellType == CellValueType2.Blank)
				{
					if (dataTable.Columns[col_idx].AllowDBNull)
						continue;
					if (System.Type.GetTypeCode(dataTable.Columns[col_idx].DataType) == TypeCode.DBNull)
						continue;
					if (raiseException)
						throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgBlankInNonNullableColumn));
					continue;
				}
				double dval;
				switch (System.Type.GetTypeCode(dataTable.Columns[col_idx].DataType))
				{
					case TypeCode.Boolean:
						if (cell.CellType == CellValueType2.Bool)
							data_row[col_idx] = cell.GetBoolean();
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgCannotConvertToBoolean));
						break;
					// Only a string of exactly one character is stored; any other cell is skipped
					// without an error, even when raiseException is set.
					case TypeCode.Char:
						if ((cell.CellType == CellValueType2.String))
						{
							string text = cell.GetString();
							if (text.Length == 1)
								data_row[col_idx] = text[0];
						}
						break;
					case TypeCode.Int16:
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
						{
							dval = cell.GetDouble();
							// The range test and the exact round-trip together reject fractions:
							// 3.0 gives 3, but 3.5 casts to 3, fails the equality and is reported.
							// DateTime cells pass as their numeric value from GetDouble.
							if (dval <= short.MaxValue && dval >= short.MinValue && dval == ((short)(dval)))
								data_row[col_idx] = ((short)(dval));
							else if (raiseException)
								throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgNum2Int));
						}
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgString2Num));
						break;
					case TypeCode.Int32:
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
						{
							dval = cell.GetDouble();
							if (dval <= int.MaxValue && dval >= int.MinValue && dval == ((int)(dval)))
								data_row[col_idx] = ((int)(dval));
							else if (raiseException)
								throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgNum2Int));
						}
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgString2Num));
						break;
					case TypeCode.Int64:
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
						{
							dval = cell.GetDouble();
							if (dval <= long.MaxValue && dval >= long.MinValue && dval == ((long)(dval)))
								data_row[col_idx] = ((long)(dval));
							else if (raiseException)
								throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgNum2Int));
						}
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgString2Num));
						break;
					case TypeCode.Double:
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
							data_row[col_idx] = cell.GetDouble();
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgString2Num));
						break;
					case TypeCode.Decimal:
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
						{
							dval = cell.GetDouble();
							// The bound is about ±7.92E+28; fractional values are allowed and
							// converted directly to decimal.
							if (dval <= 7.922816251426434E+28 && dval >= -7.922816251426434E+28)
								data_row[col_idx] = ((decimal)(dval));
							else if (raiseException)
								throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgNum2Decimal));
						}
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgString2Num));
						break;
					case TypeCode.DateTime:
						// Number cells are accepted as well and converted through GetDateTime.
						if (cell.CellType == CellValueType2.Number || cell.CellType == CellValueType2.DateTime)
							data_row[col_idx] = cell.GetDateTime();
						else if (raiseException)
							throw (new SpreadsheetException2(ErrorCode2.InvalidData, Messages.MsgCell + cell.GetAddress() + Messages.MsgCannoquasaVoToColumnType));
						break;
					case TypeCode.String:
						// Every cell type is accepted through GetString, so string columns never
						// raise a conversion error.
						data_row[col_idx] = cell.GetString();
						break;
					// Columns of any other type, such as Byte or Single, stay unset with no error.
					default:
						break;
				};
			};
			// The row is added even when every cell in it was skipped.
			dataTable.Rows.Add(data_row);
			i++;
		};
	}

	/// <summary>
	/// Exports values from cells to a new <see cref="T:System.Data.DataTable"/> with text columns.
	/// </summary>
	/// <param name="firstRow">Zero based index of the first row.</param>
	/// <param name="firstColumn">Zero based index of the first column.</param>
	/// <param name="numRow">Number of rows.</param>
	/// <param name="numColumn">Number of columns.</param>
	public DataTable CreateBlankTable(int firstRow, int firstColumn, int numRow, int numColumn)
	{
		if (numRow == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		if (numColumn == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		// The checked rectangle is inclusive: firstRow 2 with numRow 3 covers rows 2 to 4.
		RangeHelper.CheckRange(firstRow, firstColumn, firstRow + numRow - 1, firstColumn + numColumn - 1);
		DataTable dt = new DataTable();
		int j = firstColumn;
		for (;
			(j < firstColumn + numColumn);
			j++)
		{
			dt.Columns.Add();
			// j - firstColumn maps the sheet column to the zero-based table column; the columns
			// keep the names DataTable assigns by default.
			dt.Columns[j - firstColumn].DataType = typeof(string);
		}
		int row = firstRow;
		Row2 recEnum = null;
		for (;
			(row < firstRow + numRow);
			row++)
		{
			DataRow dr = dt.NewRow();
			// The row is added before storage is read, so missing sheet rows give empty rows and
			// the table always has exactly numRow rows.
			dt.Rows.Add(dr);
			recEnum = GetRowStorage().GetRow(row, true, false);
			if (recEnum == null)
				continue;
			for (int colidx = firstColumn;
				(colidx < firstColumn + numColumn);
				colidx++)
			{
				Cell2 cell = recEnum.GetCell(colidx);
				// Values are written at the same column offset used when the columns were created.
				if (cell != null)
					dr[colidx - firstColumn] = cell.GetString();
			}
		}
		return dt;
	}

	/// <summary>
	/// Exports values from cells to a new <see cref="T:System.Data.DataTable"/>.
	/// </summary>
	/// <param name="firstRow">Zero based index of the first row.</param>
	/// <param name="firstColumn">Zero based index of the first column.</param>
	/// <param name="numRow">Number of rows.</param>
	/// <param name="numColumn">Number of columns.</param>
	/// <param name="exportColumnNames">Indicates if the first row holds the column names.</param>
	public DataTable BuildHeaderTable(int firstRow, int firstColumn, int numRow, int numColumn, bool exportColumnNames)
	{
		if (numRow == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		if (numColumn == 0)
			throw new ArgumentException(Messages.MsgInvalidParametersToExportToDataTable);
		RangeHelper.CheckRange(firstRow, firstColumn, firstRow + numRow - 1, firstColumn + numColumn - 1);
		if (!exportColumnNames)
			return this.CreateBlankTable(firstRow, firstColumn, numRow, numColumn);
		DataTable result;
		// For this row index the table gets only columns, named from that row, with no DataType
		// set and no data rows.
		if (firstRow == 1048575)
		{
			result = new DataTable();
			for (int col = firstColumn;
				(col < firstColumn + numColumn);
				col++)
			{
				DataColumn dc = result.Columns.Add();
				Cell2 cell = GetCell(firstRow, col, false);
				// Only text cells supply a name; other kinds leave the default column name.
				if (cell.GetValueKind() == AxisKind2.Text)
					dc.ColumnName = cell.GetString();
			}
			return result;
		}
		// A single row is only the header, so empty string columns are built; otherwise data comes
		// from the rows below it: firstRow 0, numRow 4 gives header row 0 and data rows 1 to 3.
		if (numRow <= 1)
		{
			result = new DataTable();
			int x;
			for (x = firstColumn;
				(x < firstColumn + numColumn);
				x++)
			{
				result.Columns.Add();
				result.Columns[x - firstColumn].DataType = typeof(string);
			}
		}
		else
			result = this.CreateBlankTable(firstRow + 1, firstColumn, numRow - 1, numColumn);
		// colidx walks the table columns in step with the sheet columns.
		int colidx = 0;
		for (int col = firstColumn;
			(col < firstColumn + numColumn);
			col++)
		{
			DataColumn dc = (DataColumn)(result.Columns[colidx]);
			Cell2 cell = GetCell(firstRow, col, false);
			// DataColumnCollection rejects a duplicate column name with an exception, so two
			// header cells with the same text stop the export here.
			if (cell.GetValueKind() == AxisKind2.Text)
				dc.ColumnName = cell.GetString();
			colidx++;
		}
		return result;
	}

	/// <summary>
	/// Imports values from the given record source into cells.
	/// </summary>
	public int Fill(IRecordSource source, int firstRow, int firstColumn, FillOptions options)
	{
		// The import itself is carried out by FillEngine, and its return value is passed back
		// unchanged.
		return FillEngine.Import(source, this, firstRow, firstColumn, options);
	}

	/// <summary>
	/// Imports values from the given <see cref="T:System.Data.DataTable"/> into cells.
	/// </summary>
	public int Fill(DataTable dataTable, int firstRow, int firstColumn, FillOptions options)
	{
		// The DataTable is wrapped so that it goes through the same import path as any other
		// record source.
		IRecordSource source = new DataTableRecordSource(dataTable);
		return FillEngine.Import(source, this, firstRow, firstColumn, options);
	}

	/// <summary>
	/// Imports values from the given <see cref="T:System.Data.DataView"/> into cells.
	/// </summary>
	public int Fill(DataView dataView, int firstRow, int firstColumn, FillOptions options)
	{
		// The DataView is wrapped the same way, so the view's rows are what the import reads.
		IRecordSource source = new DataViewRecordSource(dataView);
		return FillEngine.Import(source, this, firstRow, firstColumn, options);
	}

}
