/*
 * Copies a block of grid rows into a DataTable, converting each cell to the data type of its
 * target column. FillTable walks the rows and selected columns, and ReadNumber and
 * CreateInvalidValueException check cell kinds and build the error for a cell that cannot be
 * stored. Rows are fetched through GetRows().FindRow.
 */
using System;
using System.Collections;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellGrid : IEnumerable
{
	/// <summary>
	/// Table column i is filled from grid column columnIndexes[i], so the table needs at least as
	/// many columns as columnIndexes has entries.
	/// </summary>
	public void FillTable(DataTable table, int firstRow, int[] columnIndexes, int rowCount, bool hasHeaders)
	{
		int key = 4;
		// A zero row count or a table with no columns is rejected before any row is read.
		if (rowCount == 0 || table.Columns.Count == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.Decode("睎ⴐ䍒⢔⍖⡘㱚⹜⽞⍠㩢㵤❦⡨⏪crᱬ⽮嵰៲捴╶㹸⵺㝼㙾⧀⭂㵄ⅆ⍈牊Ḍⱎ⃐⅒℔⩖⍘⭚㑜Ⅾ⍠┢", key));
		}
		CellInfo4 record = null;
		if (hasHeaders)
		{
			// The header row's formatted text becomes the column names; header cells that are
			// missing keep the existing names.
			record = GetRows().FindRow(firstRow, true, false);
			if (record != null)
			{
				for (int column = 0; column < columnIndexes.Length; column++)
				{
					DataColumn dataColumn = table.Columns[column];
					CellValue8 header = record.GetCell(columnIndexes[column]);
					if (header != null)
					{
						dataColumn.ColumnName = header.FormatText();
					}
				}
			}
			// The data starts one row lower even when the header row itself is not found.
			firstRow++;
		}
		for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
		{
			DataRow row = table.NewRow();
			record = GetRows().FindRow(rowIndex, true, false);
			// A missing grid row adds nothing to the table, so fewer than rowCount rows may be
			// added.
			if (record == null)
			{
				continue;
			}
			for (int column = 0; column < columnIndexes.Length; column++)
			{
				CellValue8 cell = record.GetCell(columnIndexes[column]);
				if (cell == null)
				{
					continue;
				}
				if (cell.ValueKind() == CellKind5.Blank)
				{
					// A blank cell is accepted only if the column allows DBNull or its type code
					// is DBNull; otherwise the field stays unset.
					if (!table.Columns[column].AllowDBNull && Type.GetTypeCode(table.Columns[column].DataType) != TypeCode.DBNull)
					{
						throw CreateInvalidValueException(cell, key);
					}
					continue;
				}
				switch (Type.GetTypeCode(table.Columns[column].DataType))
				{
					case TypeCode.Boolean:
						if (cell.ValueKind() != CellKind5.Boolean)
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = cell.GetBoolean();
						break;
					case TypeCode.Char:
						// Only a one-character string is stored; any other cell leaves the field
						// unset without an error.
						if (cell.ValueKind() == CellKind5.String)
						{
							string text = cell.FormatText();
							if (text.Length == 1)
							{
								row[column] = text[0];
							}
						}
						break;
					case TypeCode.Int16:
					{
						double value = ReadNumber(cell, key);
						// The cast test rejects fractions: 3.5 becomes (short)3 and fails the
						// comparison, while 3.0 passes.
						if (!(value <= 32767.0) || !(value >= -32768.0) || value != (short)value)
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = (short)value;
						break;
					}
					case TypeCode.Int32:
					{
						double value = ReadNumber(cell, key);
						if (!(value <= 2147483647.0) || !(value >= -2147483648.0) || value != (int)value)
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = (int)value;
						break;
					}
					case TypeCode.Int64:
					{
						double value = ReadNumber(cell, key);
						if (!(value <= 9.2233720368547758E+18) || !(value >= -9.2233720368547758E+18) || value != (long)value)
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = (long)value;
						break;
					}
					case TypeCode.Double:
						row[column] = ReadNumber(cell, key);
						break;
					case TypeCode.Decimal:
					{
						double value = ReadNumber(cell, key);
						// Only the range is checked here, so fractional values are kept as
						// decimals.
						if (!(value <= 7.9228162514264338E+28) || !(value >= -7.9228162514264338E+28))
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = (decimal)value;
						break;
					}
					case TypeCode.DateTime:
						if (cell.ValueKind() != CellKind5.Number && cell.ValueKind() != CellKind5.DateTime)
						{
							throw CreateInvalidValueException(cell, key);
						}
						row[column] = cell.GetDateTime();
						break;
					// Columns of type codes not listed below receive nothing from the cell.
					case TypeCode.String:
						row[column] = cell.FormatText();
						break;
				}
			}
			table.Rows.Add(row);
		}
	}

	private static double ReadNumber(CellValue8 cell, int key)
	{
		CellKind5 kind = cell.ValueKind();
		// Date cells pass as well, so a date can fill an integer or double column as its numeric
		// value.
		if (kind != CellKind5.Number && kind != CellKind5.DateTime)
		{
			throw CreateInvalidValueException(cell, key);
		}
		return cell.GetNumber();
	}

	private static RecordException CreateInvalidValueException(CellValue8 cell, int key)
	{
		return new RecordException(ErrorCode.GlobalValidationError, RecordTableEnumerator.Decode("㑄ᙆ⯈㙊⫌⧎㱐㭒⣔⯖❘⛚", key) + cell.ToAddress() + RecordTableEnumerator.Decode("孜", key));
	}
}
