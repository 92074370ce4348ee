#region Using Directives
using System;
using System.Collections;
using System.Data;
#endregion

internal partial class CellGrid : System.Collections.IEnumerable
{
	#region Methods
		
	/// <summary>
	/// Imports all values from the range into the specified <see cref="DataTable"/>.
	/// </summary>
	/// <param name="dataTable"><see cref="DataTable"/> to import into.</param>
	/// <param name="firstRow">First row of the range which values to import.</param>
	/// <param name="firstColumn">First column of the range which values to import.</param>
	/// <param name="numberOfRows">Number of rows which values to import.</param>
	/// <param name="columnNamesFromFirstRow">If true then the first row of the range 
	/// gives the column names and is not imported as data.</param>
	/// <param name="ignoreErrors">If false then a value which can't be converted to 
	/// the column type throws an exception. If true such a value is skipped.</param>
	public void FillDataTable(DataTable dataTable, int firstRow, int firstColumn, 
		int numberOfRows, bool columnNamesFromFirstRow, bool ignoreErrors)
	{
		#region Range Parameters
		int columnCount = dataTable.Columns.Count;

		// Check if parameters are valid
		if( numberOfRows == 0 || columnCount == 0 )
			throw new ArgumentException("numberOfRows shoud be greater than 0");

		NameValidator2.bbjf(firstRow, firstColumn, firstRow + numberOfRows - 1, firstColumn + columnCount - 1);

		bool throwOnError = !ignoreErrors;
		CellInfo4 record = null;
		#endregion

		#region Column Names
		if ( columnNamesFromFirstRow )
		{
			record = agpo().wch(firstRow, true, false);
			if ( record != null )
			{
				for ( int index = 0; index < columnCount; index++ )
				{
					DataColumn dataColumn = dataTable.Columns[index];
					CellValue8 header = record.akct(index + firstColumn);
					if ( header != null )
						dataColumn.ColumnName = header.FormatText();
				}
			}
			firstRow++;
		}
		#endregion

		#region Values
		DataRow dataRow;
		CellValue8 cell;
		CellKind5 kind;
		double dblNumber;

		// Enumerate all rows
		for ( int row = firstRow; row < firstRow + numberOfRows; row++ )
		{
			// Create new data row
			dataRow = dataTable.NewRow();

			// Get current row
			record = agpo().wch(row, true, false);
			if ( record == null )
				continue;

			for( int column = firstColumn; column < firstColumn + columnCount; column++ )
			{
				// Read next cell
				cell = record.akct(column);
				// Skip empty cells
				if (cell == null)
					continue;

				DataColumn dataColumn = dataTable.Columns[column - firstColumn];

				// Blank cells stay DBNull where the column allows it
				if ( cell.ValueKind() == CellKind5.Empty )
				{
					if ( !dataColumn.AllowDBNull &&
						Type.GetTypeCode(dataColumn.DataType) != TypeCode.DBNull && throwOnError )
						throw CreateConversionException(cell);
					continue;
				}

				// Export cell value to the data table
				switch (Type.GetTypeCode(dataColumn.DataType))
				{
					case TypeCode.Boolean:
						if ( cell.ValueKind() == CellKind5.Boolean )
							dataRow[column - firstColumn] = cell.ubc();
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.Char:
						if ( cell.ValueKind() == CellKind5.String )
						{
							string formulaString = cell.FormatText();
							if ( formulaString.Length == 1 )
								dataRow[column - firstColumn] = formulaString[0];
						}
						break;

					case TypeCode.Int16:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
						{
							dblNumber = cell.uba();
							if ( dblNumber <= short.MaxValue && dblNumber >= short.MinValue &&
								dblNumber == (short)dblNumber )
								dataRow[column - firstColumn] = (short)dblNumber;
							else if ( throwOnError )
								throw CreateConversionException(cell);
						}
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.Int32:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
						{
							dblNumber = cell.uba();
							if ( dblNumber <= int.MaxValue && dblNumber >= int.MinValue &&
								dblNumber == (int)dblNumber )
								dataRow[column - firstColumn] = (int)dblNumber;
							else if ( throwOnError )
								throw CreateConversionException(cell);
						}
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.Int64:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
						{
							dblNumber = cell.uba();
							if ( dblNumber <= long.MaxValue && dblNumber >= long.MinValue &&
								dblNumber == (long)dblNumber )
								dataRow[column - firstColumn] = (long)dblNumber;
							else if ( throwOnError )
								throw CreateConversionException(cell);
						}
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.Double:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
							dataRow[column - firstColumn] = cell.uba();
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.Decimal:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
						{
							dblNumber = cell.uba();
							if ( dblNumber <= (double)decimal.MaxValue && dblNumber >= (double)decimal.MinValue )
								dataRow[column - firstColumn] = (decimal)dblNumber;
							else if ( throwOnError )
								throw CreateConversionException(cell);
						}
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.DateTime:
						kind = cell.ValueKind();
						if ( kind == CellKind5.Number || kind == CellKind5.DateTime )
							dataRow[column - firstColumn] = cell.uai();
						else if ( throwOnError )
							throw CreateConversionException(cell);
						break;

					case TypeCode.String:
						dataRow[column - firstColumn] = cell.FormatText();
						break;

					default:
						break;
				}
			}

			// Add new row to data table.
			dataTable.Rows.Add(dataRow);
		}
		#endregion
	}

	private static RecordException CreateConversionException(CellValue8 cell)
	{
		return new RecordException(ErrorCode.InvalidValue,
			STRING_DATATABLE_WRONG_CONVERTION + cell.ToAddress());
	}
	#endregion
}
