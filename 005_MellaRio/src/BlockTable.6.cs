/*
 * Copies tabular data from data readers, DataTable and DataView objects, a single DataRow and 2D
 * object arrays into the cell grid, starting at a given row and column. Most public methods only
 * fill in default arguments and forward down a chain. Every SQL and OLE DB reader overload ends in
 * ImportDataReaderFull, and the DataTable overloads end either in ImportTableClippedWithFilter or
 * in Fill, with a FillOptions set up for one column. The two methods that do the work clamp output
 * to row index 1048575 and column index 16383. When types are preserved, they build rows in a
 * RowList2 first and hand the batch to a row store in one call. Both return the number of sheet
 * rows written, with a header row counted as one.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

internal partial class BlockTable : IEnumerable
{
	/// <summary>
	/// Wraps the reader in a ReaderRecordSource and lets FillEngine.babz do the import, so
	/// FillOptions decides headers, columns and types here instead of the bool flags the other
	/// reader overloads take.
	/// </summary>
	public int ImportReader(IDataReader dataReader, int firstRow, int firstColumn, FillOptions options)
	{
		IRecordSource source = new ReaderRecordSource(dataReader, -1);
		return FillEngine.babz(source, this, firstRow, firstColumn, options);
	}

	/// <summary>
	/// Parses the address text with DateConverter.auab into a row and column, then imports every
	/// row and column with types preserved.
	/// </summary>
	public int ImportTableAtAddress(DataTable dataTable, bool bIncludeHeaders, string firstCell)
	{
		int row;
		int column;            
		DateConverter.auab(firstCell, out row, out column);
		return ImportTableBasic(dataTable, bIncludeHeaders, row, column);
	}

	/// <summary>
	/// Imports the whole table with no date format; it is the only table overload here that passes
	/// preserveFormulas through.
	/// </summary>
	public int ImportTableSized(DataTable dataTable, bool bIncludeHeaders, int firstRow, int firstColumn, bool preserveTypes, bool preserveFormulas)
	{
		return ImportTableClippedWithFilter(dataTable,bIncludeHeaders, firstRow,firstColumn, 
			dataTable.Rows.Count, dataTable.Columns.Count, preserveTypes, null, preserveFormulas);
	}

	public int ImportTableBasic(DataTable dataTable, bool bIncludeHeaders, int firstRow, int firstColumn)
	{
		return ImportTableWithTypes(dataTable, bIncludeHeaders, firstRow, firstColumn,
			dataTable.Rows.Count, dataTable.Columns.Count, true);
	}

	public int ImportTableFormatted(DataTable dataView, bool bIncludeHeaders, int firstRow, int firstColumn, bool preserveTypes)
	{
		return ImportTableWithTypes(dataView, bIncludeHeaders, firstRow, firstColumn,
			dataView.Rows.Count, dataView.Columns.Count, preserveTypes);
	}

	/// <summary>
	/// iMaxRows and iMaxColumns are upper bounds only; ImportTableClippedWithFilter shrinks them to
	/// the table size and the sheet limits.
	/// </summary>
	public int ImportTableBounded(DataTable dataView, bool bIncludeHeaders, int firstRow, int firstColumn, int iMaxRows, int iMaxColumns)
	{
		return ImportTableWithTypes(dataView, bIncludeHeaders, firstRow, firstColumn, iMaxRows, iMaxColumns, true);
	}

	/// <summary>
	/// The SQL and OLE DB overloads below have no logic of their own: headers default to off, the
	/// date format to null and isAppendDataAboveWorksheet to false, and every path ends in
	/// ImportDataReaderFull.
	/// </summary>
	public int ImportSqlReader(SqlDataReader dataReader, int firstRow, int firstColumn, bool bSerializeTypes)
	{
		return ImportSqlReaderWithoutHeader(dataReader, false, firstRow, firstColumn, bSerializeTypes);
	}

	public int LoadSqlReader(SqlDataReader dataReader, int firstRow, int firstColumn, bool bSerializeTypes)
	{
		return LoadSqlReaderWithoutHeader(dataReader, false, firstRow, firstColumn, bSerializeTypes);
	}

	public int ImportSqlReaderWithoutHeader(SqlDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes)
	{
		return LoadSqlReaderWithoutHeader(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes);
	}

	public int LoadSqlReaderWithoutHeader(SqlDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes)
	{
		return LoadSqlReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, null, false);
	}

	public int ImportSqlReaderFull(SqlDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes, string dateTimeFormat, bool isAppendDataAboveWorksheet)
	{
		return LoadSqlReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, dateTimeFormat, isAppendDataAboveWorksheet);
	}

	public int LoadSqlReaderFull(SqlDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes, string dateTimeFormat, bool isAppendDataAboveWorksheet)
	{
		return ImportDataReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, dateTimeFormat, isAppendDataAboveWorksheet);
	}

	public int ImportOleDbReaderFull(OleDbDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes, string dateTimeFormat, bool isAppendDataAboveWorksheet)
	{
		return LoadOleDbReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, dateTimeFormat, isAppendDataAboveWorksheet);
	}

	public int LoadOleDbReaderFull(OleDbDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes, string dateTimeFormat, bool isAppendDataAboveWorksheet)
	{
		return ImportDataReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, dateTimeFormat, isAppendDataAboveWorksheet);
	}

	public int ImportOleDbReaderWithoutHeader(OleDbDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes)
	{
		return LoadOleDbReaderWithoutHeader(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes);
	}

	public int LoadOleDbReaderWithoutHeader(OleDbDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes)
	{
		return ImportDataReaderFull(dataReader, includeHeaders, firstRow, firstColumn, preserveTypes, null, false);
	}

	public int ImportOleDbReaderRows(OleDbDataReader dataReader, int firstRow, int firstColumn, bool bSerializeTypes)
	{
		return ImportOleDbReaderWithoutHeader(dataReader, false, firstRow, firstColumn, bSerializeTypes);
	}

	public int LoadOleDbReaderRows(OleDbDataReader dataReader, int firstRow, int firstColumn, bool bSerializeTypes)
	{
		return LoadOleDbReaderWithoutHeader(dataReader, false, firstRow, firstColumn, bSerializeTypes);
	}

	/// <summary>
	/// Streams the reader row by row below an optional header row. With preserveTypes on, each
	/// sheet row is built as a Row2 in a local RowList2, its ajbj() size is added to rows.vis, and
	/// the batch goes to afqt().viw only after reading stops. With it off, each value goes straight
	/// to the cell returned by afqo. For firstRow 2, a header plus 3 records returns 4.
	/// </summary>
	public int ImportDataReaderFull(IDataReader dataReader, bool includeHeaders, int firstRow, int firstColumn, bool preserveTypes, string dateTimeFormat, bool isAppendDataAboveWorksheet)
	{
		Settings().stw().aepa();
		RangeHelper.babm(firstRow, firstColumn);

		// At or beyond GetSpanCount(0), the batched path is turned off and cells are written one
		// at a time.
		if (firstRow >= GetSpanCount(0))
			preserveTypes = false;

		int column;
		int row = firstRow;

		RowList2 rows = null;
		if (preserveTypes)
			rows = new RowList2(this, DefaultRowHeight, 16);

		Row2 prevRow = null;

		if (includeHeaders)
		{
			if (preserveTypes)
			{
				// viz makes a row for this index sized to FieldCount, and the field names are
				// written into it through trp.
				prevRow = rows.viz(row, dataReader.FieldCount);
				for(column = 0; column < dataReader.FieldCount; column++)
				{
					Cell2 rangeCell = prevRow.ajbr(firstColumn + column);
					rangeCell.trp(dataReader.GetName(column));
				}
				rows.vis += prevRow.ajbj();
			}
			else
			{
				for(column = 0; column < dataReader.FieldCount; column++)
					afqo(row, firstColumn + column, false).trp(dataReader.GetName(column));
			}
			row++;
		}

		object objValue2;

		while (dataReader.Read())
		{
			// Stops after the last allowed row index; records past it stay unread in the reader
			// and are not counted.
			if (row > 1048575)
				break;

			if (preserveTypes)
			{
				prevRow = rows.viz(row, dataReader.FieldCount);
				for(column = 0; column < dataReader.FieldCount; column++)
				{
					objValue2 = dataReader[column];
					// Only a null reference is skipped; the DateTime flag given to babo comes from
					// the declared field type, not from the runtime value.
					if (objValue2 == null)
						continue;

					Cell2 cell = prevRow.ajbr(firstColumn + column);
					RangeHelper.babo(cell,
						objValue2,
						System.Type.GetTypeCode(
						dataReader.GetFieldType(column)) ==
						TypeCode.DateTime, dateTimeFormat, isAppendDataAboveWorksheet);
				}
				rows.vis += prevRow.ajbj();
			}
			else
			{
				for(column = 0; column < dataReader.FieldCount; column++)
				{
					objValue2 = dataReader[column];
					if (objValue2 == null)
						continue;

					RangeHelper.babo(afqo(row, firstColumn + column, false),
						objValue2,
						System.Type.GetTypeCode(
						dataReader.GetFieldType(column)) ==
						TypeCode.DateTime, dateTimeFormat, isAppendDataAboveWorksheet);
				}
			}

			row++;
		}

		// An empty batch is never handed over, for example when the reader had no records and no
		// header was written.
		if (preserveTypes && rows.Count > 0)
			afqt().viw(-1, -1, 0, rows);

		int res = row - firstRow;
		return res;
	}

	/// <summary>
	/// Builds FillOptions with the header flag, a one-element column index array and the type flag,
	/// then lets Fill write the view.
	/// </summary>
	public int ImportDataViewRows(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, int columnIndex, bool preserveTypes)
	{
		FillOptions o = new FillOptions();
		o.aziy(includeHeaders);
		o.aziv(new int[] { columnIndex });
		o.azix(preserveTypes);
			
		return Fill(dataView, firstRow, firstColumn, o);
	}

	public int ImportTableByColumnName(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, string columnName, bool preserveTypes)
	{
		Settings().stw().aepa();
		// IndexOf returns -1 for an unknown name, which becomes an InvalidArguments exception
		// whose message starts with that name.
		int indColumn = dataTable.Columns.IndexOf(columnName);
		if(indColumn != -1)
		{
			FillOptions o = new FillOptions();
			o.aziy(includeHeaders);
			o.aziv(new int[] { indColumn });
			o.azix(preserveTypes);
			
			return Fill(dataTable, firstRow, firstColumn, o);
		}
		else
			throw new SpreadsheetException2(ErrorCode2.InvalidArguments, columnName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
	}

	public int ImportTableByColumnIndex(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, int columnIndex, bool preserveTypes)
	{
		FillOptions o = new FillOptions();
		o.aziy(includeHeaders);
		o.aziv(new int[] { columnIndex });
		o.azix(preserveTypes);
		
		return Fill(dataTable, firstRow, firstColumn, o);
	}

	/// <summary>
	/// When value is not null, aziv is called a second time with a one-element object array, after
	/// the column index array was set.
	/// </summary>
	public int ImportTableByValue(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, int columnIndex, bool preserveTypes, object value)
	{
		FillOptions o = new FillOptions();
		o.aziy(includeHeaders);
		o.aziv(new int[] { columnIndex });
		o.azix(preserveTypes);
		if (value != null)
			o.aziv(new object[] { value });
		
		return Fill(dataTable, firstRow, firstColumn, o);
	}

	public int ImportTableClippedColumns(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes, string dateTimeFormat)
	{
		return ImportTableClippedWithFilter(dataTable, includeHeaders, firstRow, firstColumn, maxRows, maxColumns, preserveTypes, dateTimeFormat, false);
	}

	/// <summary>
	/// Writes up to maxRows by maxColumns values from the table's leading rows and columns, with an
	/// optional caption row on top. The size is first cut to the table, then grown by one for the
	/// header, then cut to the sheet limit. For example, maxRows 10 with 3 table rows and headers
	/// gives 4; at firstRow 1048574 that becomes 2, so only one data row follows the captions.
	/// </summary>
	public int ImportTableClippedWithFilter(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes, string dateTimeFormat, bool preserveFormulas)
	{
		Settings().stw().aepa();
		RangeHelper.babm(firstRow, firstColumn);

		// Negative sizes throw, while zero sizes fall through to the early returns below.
		if(maxColumns < 0 || maxRows < 0)
			throw new SpreadsheetException2(ErrorCode2.InvalidArguments, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));

		if (dataTable.Columns.Count == 0 || maxColumns == 0)
			return 0;

		// A table with columns but no rows still gets its caption row when headers are on, and the
		// result is then 1.
		if (dataTable.Rows.Count == 0 || maxRows == 0)
		{
			if (!includeHeaders)
				return 0;
			WriteColumnCaptions(dataTable, firstRow, firstColumn, maxColumns);
			return 1;
		}

		if (dataTable.Columns.Count < maxColumns)
			maxColumns = dataTable.Columns.Count;
		if (dataTable.Rows.Count < maxRows)
			maxRows = dataTable.Rows.Count;

		if (includeHeaders)
			maxRows++;

		if (firstRow + maxRows > 1048575)
			maxRows = 1048575 - firstRow + 1;
		if (firstColumn + maxColumns > 16383)
			maxColumns = 16383 - firstColumn + 1;

		// With types preserved and firstRow below the last index, RemoveEntries, CopyRange and
		// ClearRangeCells run in that order before any value is written. CopyRange is skipped when
		// the last target row is past the limit, and the clear spans columns 0 through 16383 of
		// firstRow.
		if (preserveTypes && firstRow < 1048575)
		{
			RemoveEntries(firstRow + 1, maxRows);
			int lastRow = firstRow + maxRows;
			if (lastRow <= 1048575)
				CopyRange(this, firstRow, lastRow);
			ClearRangeCells(firstRow, 0, firstRow, 16383);
		}

		if (includeHeaders)
		{
			// Captions take the first target row, so data starts one row lower and one fewer data
			// row fits.
			WriteColumnCaptions(dataTable, firstRow, firstColumn, maxColumns);
			firstRow++;
			maxRows--;
		}

		RowList2 destRows = new RowList2(this, DefaultRowHeight, maxRows);
		int rowIndex = firstRow;
		Row2 destRow = null;
		int replacedSize = 0;
		// vjb gives the starting node for the target row span, or -1; the loop then walks forward
		// from it in step with rowIndex.
		int node = nodes.vjb(rowIndex, rowIndex + maxRows - 1);
		int firstNode = node;

		DataRow row;
		DataColumn dataColumn;
		Cell2 cell;

		for (int j = 0; j < maxRows; j++)
		{
			row = dataTable.Rows[j];
			rowIndex = firstRow + j;

			if (node != -1 && node < nodes.Count)
			{
				destRow = nodes.vix(node);
				// An existing row whose ajbd equals this index is reused. Its ajbj() size is added
				// to replacedSize and node advances, so nodes firstNode through node - 1 are the
				// ones the batch takes over. Otherwise a new row of maxColumns cells is made.
				if (destRow.ajbd == rowIndex)
				{
					replacedSize += destRow.ajbj();
					node++;
					destRow = destRows.viw(destRow);
				}
				else
					destRow = destRows.viz(rowIndex, maxColumns);
			}
			else
				destRow = destRows.viz(rowIndex, maxColumns);

			for (int i = 0; i < maxColumns; i++)
			{
				dataColumn = dataTable.Columns[i];
				cell = destRow.ajbm(firstColumn + i, false, false);

				// Nulls are written through trp with a null string. Strings go through tro with
				// true only when preserveFormulas is set, and every other value is stored by trw.
				if (row.IsNull(dataColumn))
					cell.trp((string)null);
				else if (!preserveFormulas)
					cell.trw(row[i]);
				else if(row[i] is string)
					cell.tro((string)row[i], true);
				else
					cell.trw(row[i]);

				// A non-empty dateTimeFormat affects only DateTime columns: the CellComment from
				// tsu gets the format through anya and is set back on the cell with tro.
				if (dateTimeFormat != null && dateTimeFormat != "" &&
					System.Type.GetTypeCode(dataColumn.DataType) == TypeCode.DateTime)
				{
					CellComment style = cell.tsu();
					style.anya(dateTimeFormat);
					cell.tro(style);
				}
			}
		}

		// The caption row is added back so the result counts every sheet row written.
		if (includeHeaders)
			maxRows++;

		// The batch replaces the reused node range in one viw call, given the summed size of the
		// rows it replaces.
		if (destRows.Count > 0)
			nodes.viw(firstNode, node - 1, replacedSize, destRows);

		return maxRows;
	}

	/// <summary>
	/// Writes the values across one sheet row through afqo and trw and drops any value past column
	/// 16383. With firstColumn 16380 and 6 values, only 4 are written. No header is written and
	/// nothing is returned.
	/// </summary>
	public void ImportDataRow(DataRow dataRow, int firstRow, int firstColumn)
	{
		Settings().stw().aepa();
		RangeHelper.babm(firstRow, firstColumn);

		object[] values = dataRow.ItemArray;
		int count = values.Length;
		if (firstColumn + count > 16383)
			count = 16383 - firstColumn + 1;

		for (int i = 0; i < count; i++)
			afqo(firstRow, firstColumn + i, false).trw(dataRow[i]);
	}

	/// <summary>
	/// Same as ImportTableClippedColumns with no date format, which in turn leaves preserveFormulas
	/// off.
	/// </summary>
	public int ImportTableWithTypes(DataTable dataTable, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
	{
		return ImportTableClippedColumns(dataTable, includeHeaders, firstRow, firstColumn, maxRows, maxColumns, preserveTypes, null);
	}

	/// <summary>
	/// Imports data from a 2D array
	/// </summary>
	public void WriteObjectGrid(object[,] ar, int rangePositionAbsoluteRow, int rangePositionAbsoluteColumn) 
	{
		// Writes the grid at the given absolute position with the flag off.
		this.WriteObjectGridWithFlag(ar, rangePositionAbsoluteRow, rangePositionAbsoluteColumn, false);
	}

	/// <summary>
	/// Imports data from a 2D array
	/// </summary>
	public void WriteObjectGridWithFlag(object[,] ar, 
		int rangePositionAbsoluteRow, 
		int rangePositionAbsoluteColumn, bool fill) 
	{
		// Passes null as the second argument and hands fill on to WriteCellGridWithStyles.
		this.WriteCellGridWithStyles(ar, null, rangePositionAbsoluteRow, rangePositionAbsoluteColumn, fill);
	}
}
