/*
 * Copies a rectangular block of spreadsheet cells into a DataTable, converting each cell to the
 * type of its target column. Column i of the table takes the sheet column at columnIndexes[i]. An
 * optional header row supplies the column names. A cell that cannot be converted stops the fill by
 * throwing the error built by CreateConversionError, and rows added before the failure stay in the
 * table.
 */
using System;
using System.Collections;
using System.Data;

internal partial class BlockTable : IEnumerable
{
	public void FillTableRows(DataTable table, int firstRow, int[] columnIndexes, int rowCount, bool hasHeader)
	{
		// Only zero counts are rejected here. The column-index array is assumed to be no longer
		// than the table's column list.
		if (rowCount == 0 || table.Columns.Count == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 17925944));
		}
		Row2 row = null;
		if (hasHeader)
		{
			row = GetRows().GetRow(firstRow, true, false);
			if (row != null)
			{
				for (int i = 0; i < columnIndexes.Length; i++)
				{
					DataColumn column = table.Columns[i];
					Cell2 headerCell = row.GetCell(columnIndexes[i]);
					if (headerCell != null)
					{
						column.ColumnName = headerCell.GetString();
					}
				}
			}
			// rowCount counts data rows only, so the header row is stepped over before the range
			// is read.
			firstRow++;
		}
		for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
		{
			DataRow dataRow = table.NewRow();
			row = GetRows().GetRow(rowIndex, true, false);
			// A missing sheet row adds nothing to the table, so the table can end up with fewer
			// than rowCount rows.
			if (row == null)
			{
				continue;
			}
			for (int i = 0; i < columnIndexes.Length; i++)
			{
				Cell2 field = row.GetCell(columnIndexes[i]);
				if (field == null)
				{
					continue;
				}
				// A blank cell is accepted only if the column allows nulls or is typed DBNull, and
				// then the field keeps its default.
				if (field.GetValueType() == CellValueType2.Blank)
				{
					if (!table.Columns[i].AllowDBNull && Type.GetTypeCode(table.Columns[i].DataType) != TypeCode.DBNull)
					{
						throw CreateConversionError(field);
					}
					continue;
				}
				switch (Type.GetTypeCode(table.Columns[i].DataType))
				{
				case TypeCode.Boolean:
					if (field.GetValueType() != CellValueType2.Boolean)
					{
						throw CreateConversionError(field);
					}
					dataRow[i] = field.GetBoolean();
					break;
				// Anything other than a one-character string is silently left unset rather than
				// rejected.
				case TypeCode.Char:
					if (field.GetValueType() == CellValueType2.String)
					{
						string text = field.GetString();
						if (text.Length == 1)
						{
							dataRow[i] = text[0];
						}
					}
					break;
				case TypeCode.Int16:
				{
					EnsureNumeric(field);
					double number = field.GetNumber();
					// The negated comparisons also reject NaN. A value must be whole and in range,
					// so 40000 or 3.5 both fail, since (short)3.5 is 3.
					if (!(number <= 32767d) || !(number >= -32768d) || number != (short)number)
					{
						throw CreateConversionError(field);
					}
					dataRow[i] = (short)number;
					break;
				}
				case TypeCode.Int32:
				{
					EnsureNumeric(field);
					double number = field.GetNumber();
					if (!(number <= 2.147483647E+09) || !(number >= -2.147483648E+09) || number != (int)number)
					{
						throw CreateConversionError(field);
					}
					dataRow[i] = (int)number;
					break;
				}
				case TypeCode.Int64:
				{
					EnsureNumeric(field);
					double number = field.GetNumber();
					if (!(number <= 9.2233720368547758E+18) || !(number >= -9.2233720368547758E+18) || number != (long)number)
					{
						throw CreateConversionError(field);
					}
					dataRow[i] = (long)number;
					break;
				}
				case TypeCode.Double:
					EnsureNumeric(field);
					dataRow[i] = field.GetNumber();
					break;
				// Only the range is checked here, so fractional values are kept.
				case TypeCode.Decimal:
				{
					EnsureNumeric(field);
					double number = field.GetNumber();
					if (!(number <= 7.922816251426434E+28) || !(number >= -7.922816251426434E+28))
					{
						throw CreateConversionError(field);
					}
					dataRow[i] = (decimal)number;
					break;
				}
				case TypeCode.DateTime:
					EnsureNumeric(field);
					dataRow[i] = field.GetDateTime();
					break;
				// Any cell type is read as text. Column types without a case leave the field
				// unset.
				case TypeCode.String:
					dataRow[i] = field.GetString();
					break;
				}
			}
			table.Rows.Add(dataRow);
		}
	}

	private static void EnsureNumeric(Cell2 field)
	{
		CellValueType2 valueType = field.GetValueType();
		// Formula cells pass as numeric.
		if (valueType != CellValueType2.Number && valueType != CellValueType2.Formula)
		{
			throw CreateConversionError(field);
		}
	}

	/// <summary>
	/// Callers throw the returned exception. Its message includes the cell's display text.
	/// </summary>
	private static SpreadsheetException2 CreateConversionError(Cell2 field)
	{
		return new SpreadsheetException2(ErrorCode2.InvalidCast, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 53971768) + field.GetDisplayText() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(null, 54462768));
	}
}
