/*
 * Copies a rectangular block of sheet cells into ADO.NET tables. PopulateTable fills a DataTable
 * supplied by the caller, whose column count sets the block width and whose column types decide
 * how each cell is converted. BuildTable creates a new table through BuildTableRange and only
 * names its columns from an optional header row. Both reject a zero row or column count and pass
 * the block corners to RangeHelper.CheckRange before reading any cell. Rows and cells are fetched
 * through GetRows().GetRow and Row2.GetCell, and a null row or cell is skipped.
 */
using System;
using System.Collections;
using System.Data;

internal partial class BlockTable : IEnumerable
{
	/// <summary>
	/// nStartPosition is the top row and nStartCol the left column; each conversion failure throws
	/// SpreadsheetException2 with ErrorCode2.InvalidType and the cell's name.
	/// </summary>
	public void PopulateTable(DataTable dtbl, int nStartPosition, int nStartCol, int nRowCount, bool bHasHeaders)
	{
		int count = dtbl.Columns.Count;
		if (nRowCount == 0 || count == 0)
		{
			throw new ArgumentException("topRow или leftColumn value is negative.");
		}
		// Corners of the block: start row 5, column 2, 3 rows and 4 table columns give (5, 2, 7,
		// 5).
		RangeHelper.CheckRange(nStartPosition, nStartCol, nStartPosition + nRowCount - 1, nStartCol + count - 1);
		if (bHasHeaders)
		{
			for (int i = 0; i < count; i++)
			{
				DataColumn dataColumn = dtbl.Columns[i];
				Cell2 headerCell = GetCell(nStartPosition, i + nStartCol, false);
				// Header text becomes the column name, so two equal header texts make
				// DataColumnCollection throw DuplicateNameException.
				dataColumn.ColumnName = headerCell.GetText();
			}
			// The header row is consumed and data starts one row lower, but the loop below still
			// reads nRowCount rows from there.
			nStartPosition++;
		}
		Row2 row = null;
		for (int num = nStartPosition; num < nStartPosition + nRowCount; num++)
		{
			DataRow dataRow = dtbl.NewRow();
			row = GetRows().GetRow(num, true, false);
			// A missing row adds no DataRow at all, so the table can end up with fewer than
			// nRowCount new rows.
			if (row == null)
			{
				continue;
			}
			for (int num2 = nStartCol; num2 < nStartCol + count; num2++)
			{
				Cell2 cell = row.GetCell(num2);
				// A missing cell leaves the field at the new row's default value.
				if (cell == null)
				{
					continue;
				}
				int num3 = num2 - nStartCol;
				if (cell.GetValueType() == CellValueType2.Blank)
				{
					// A blank cell is left unset, which is accepted only when the column allows
					// DBNull.
					if (!dtbl.Columns[num3].AllowDBNull && Type.GetTypeCode(dtbl.Columns[num3].DataType) != TypeCode.DBNull)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					continue;
				}
				switch (Type.GetTypeCode(dtbl.Columns[num3].DataType))
				{
				case TypeCode.Boolean:
					if (cell.GetValueType() != CellValueType2.Boolean)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = cell.GetBoolean();
					break;
				// Only a one-character string is stored; any other cell leaves the field unset
				// without an error.
				case TypeCode.Char:
					if (cell.GetValueType() == CellValueType2.String)
					{
						string text = cell.GetText();
						if (text.Length == 1)
						{
							dataRow[num3] = text[0];
						}
					}
					break;
				case TypeCode.Int16:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					double value = cell.GetNumber();
					// The value must fit the range and be whole: 3.0 passes as 3, while 3.5 fails
					// because (short)3.5 is 3.
					if (!(value <= short.MaxValue) || !(value >= short.MinValue) || value != (short)value)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = (short)value;
					break;
				}
				case TypeCode.Int32:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					double value = cell.GetNumber();
					if (!(value <= int.MaxValue) || !(value >= int.MinValue) || value != (int)value)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = (int)value;
					break;
				}
				case TypeCode.Int64:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					double value = cell.GetNumber();
					if (!(value <= long.MaxValue) || !(value >= long.MinValue) || value != (long)value)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = (long)value;
					break;
				}
				case TypeCode.Double:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = cell.GetNumber();
					break;
				}
				case TypeCode.Decimal:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					double value = cell.GetNumber();
					// Only the range is checked, so 2.75 keeps its fraction, unlike the integer
					// cases.
					if (!(value <= (double)decimal.MaxValue) || !(value >= (double)decimal.MinValue))
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = (decimal)value;
					break;
				}
				case TypeCode.DateTime:
				{
					CellValueType2 valueType = cell.GetValueType();
					if (valueType != CellValueType2.Number && valueType != CellValueType2.DateTime)
					{
						throw new SpreadsheetException2(ErrorCode2.InvalidType, "" + cell.GetName() + "");
					}
					dataRow[num3] = cell.GetDateTime();
					break;
				}
				case TypeCode.String:
					// Any cell value type, including Boolean and Number, is stored as its text.
					dataRow[num3] = cell.GetText();
					break;
				// Column types not listed, such as Single or Byte, leave the field unset.
				default:
					break;
				}
			}
			// The row is added even when every field was skipped.
			dtbl.Rows.Add(dataRow);
		}
	}

	/// <summary>
	/// No cell types are checked here; column types come from whatever BuildTableRange produces.
	/// </summary>
	public DataTable BuildTable(int topRow, int leftColumn, int rowNum, int columnNum, bool bHasHeaders)
	{
		if (rowNum == 0 || columnNum == 0)
		{
			throw new ArgumentException("topRow или leftColumn value is negative.");
		}
		RangeHelper.CheckRange(topRow, leftColumn, topRow + rowNum - 1, leftColumn + columnNum - 1);
		Row2 row = null;
		if (!bHasHeaders)
		{
			return BuildTableRange(topRow, leftColumn, rowNum, columnNum);
		}
		DataTable dataTable;
		// With rowNum 1, or topRow 1048575, the result has header columns and no data rows.
		if (topRow == 1048575 || rowNum == 1)
		{
			dataTable = new DataTable();
			row = GetRows().GetRow(topRow, true, false);
			for (int num = leftColumn; num < leftColumn + columnNum; num++)
			{
				// A column is added for every requested sheet column even when the header row is
				// missing, keeping the default names DataColumnCollection assigns.
				DataColumn dataColumn = dataTable.Columns.Add();
				if (row == null)
				{
					continue;
				}
				Cell2 cell = row.GetCell(num);
				if (cell != null)
				{
					dataColumn.ColumnName = cell.GetText();
				}
			}
			return dataTable;
		}
		// Data comes from the rows under the header: topRow 3 and rowNum 10 read rows 4 to 12.
		dataTable = BuildTableRange(topRow + 1, leftColumn, rowNum - 1, columnNum);
		int num2 = 0;
		row = GetRows().GetRow(topRow, true, false);
		for (int num3 = leftColumn; num3 < leftColumn + columnNum; num3++)
		{
			// num2 maps each sheet column to a table column index, which requires BuildTableRange
			// to return at least columnNum columns in the same order.
			DataColumn dataColumn2 = dataTable.Columns[num2];
			if (row == null)
			{
				continue;
			}
			Cell2 cell2 = row.GetCell(num3);
			if (cell2 != null)
			{
				dataColumn2.ColumnName = cell2.GetText();
			}
			num2++;
		}
		return dataTable;
	}
}
