/*
 * Copies a rectangular block of worksheet cells into an existing DataTable, optionally taking
 * column names from the block's first row. Each worksheet row that exists becomes one new DataRow.
 * Each cell goes into the table column at the same offset from firstColumn and is converted
 * according to that column's DataType. Cells that are absent, or whose kind does not fit the
 * column type, leave their field unset; a mismatch raises FormulaException unless ignoreErrors is
 * true.
 */
using System;
using System.Collections;
using System.Data;

internal partial class RecordTable3 : IEnumerable
{
	#region Public Methods

	/// <summary>
	/// Loads the worksheet rows into the DataTable.
	/// </summary>
	/// <param name="dataTable">The System.Data.DataTable that receives the values.</param>
	/// <param name="firstRow">The first worksheet row to read.</param>
	/// <param name="firstColumn">The worksheet column that maps to the first table column.</param>
	/// <param name="maxRows">The number of worksheet rows to read.</param>
	/// <param name="columnNamesFromFirstRow">Indicates whether the first row holds the column names.</param>
	/// <param name="ignoreErrors">Indicates whether values that don't fit the column type are skipped instead of raising an error.</param>
	public void FillTable(DataTable dataTable, int firstRow, int firstColumn, int maxRows, bool columnNamesFromFirstRow, bool ignoreErrors)
	{
		// The table's existing column count fixes the width of the block; no columns are added
		// here.
		int iColumnsCount = dataTable.Columns.Count;
		if (maxRows == 0)
			throw new ArgumentException("???????????????????????");
		// The checked area spans maxRows rows down from firstRow and one worksheet column per
		// table column.
		NameValidator.ValidateRange(firstRow, firstColumn, firstRow + maxRows - 1, firstColumn + iColumnsCount - 1);

		bool throwOnError = !ignoreErrors;
		CellRow cellRow = null;

		//Set Table Headers
		if (columnNamesFromFirstRow)
		{
			// If the header row does not exist, the column names stay as they are, but firstRow is
			// still advanced below.
			cellRow = GetRows().GetRow(firstRow, true, false);
			if (cellRow != null)
			{
				for (int i = 0; i < iColumnsCount; i++)
				{
					DataColumn colum = dataTable.Columns[i];
					Cell4 name = cellRow.GetCell(i + firstColumn);
					if (name != null)
						colum.ColumnName = name.Text();
				}
			}
			// Data reading then starts under the header row, and the loop below still counts
			// maxRows rows from this new start.
			firstRow++;
		}

		DataRow dr = null;
		for (int i = firstRow; i < firstRow + maxRows; i++)
		{
			dr = dataTable.NewRow();
			cellRow = GetRows().GetRow(i, true, false);
			// A missing worksheet row produces no DataRow, so the table can receive fewer than
			// maxRows rows.
			if (cellRow == null)
				continue;
			for (int column = firstColumn; column < firstColumn + iColumnsCount; column++)
			{
				Cell4 cell = cellRow.GetCell(column);
				if (cell == null)
					continue;
				int index = column - firstColumn;
				CellKind6 kind = cell.GetKind();
				if (kind == CellKind6.Error)
				{
					// An error cell leaves the field as DBNull when the column permits nulls;
					// otherwise it either throws or is skipped, depending on ignoreErrors.
					if (dataTable.Columns[index].AllowDBNull)
						continue;
					if (Type.GetTypeCode(dataTable.Columns[index].DataType) == TypeCode.DBNull)
						continue;
					if (throwOnError)
						throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
					continue;
				}

				TypeCode code = Type.GetTypeCode(dataTable.Columns[index].DataType);
				switch (code)
				{
					case TypeCode.Boolean:
						if (kind == CellKind6.Boolean)
							dr[index] = cell.ToBoolean();
						else if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.Char:
						if (kind == CellKind6.String)
						{
							string text = cell.Text();
							// Only a one-character string fits a Char column; any other text, or
							// any other cell kind, is left unset without an error even when
							// throwOnError is true.
							if (text.Length == 1)
								dr[index] = text[0];
						}
						break;
					case TypeCode.Int16:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
						{
							double fltVal = cell.ToDouble();
							// The cast round trip rejects fractions: 3.5 casts to 3, and 3.5 == 3
							// is false, so the value is refused. A value of 40000 fails the range
							// test against 32767.
							if (fltVal <= short.MaxValue && fltVal >= short.MinValue && fltVal == (short)fltVal)
							{
								dr[index] = (short)fltVal;
								break;
							}
						}
						if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.Int32:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
						{
							double fltVal = cell.ToDouble();
							if (fltVal <= int.MaxValue && fltVal >= int.MinValue && fltVal == (int)fltVal)
							{
								dr[index] = (int)fltVal;
								break;
							}
						}
						if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.Int64:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
						{
							double fltVal = cell.ToDouble();
							if (fltVal <= long.MaxValue && fltVal >= long.MinValue && fltVal == (long)fltVal)
							{
								dr[index] = (long)fltVal;
								break;
							}
						}
						if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.Double:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
							dr[index] = cell.ToDouble();
						else if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.Decimal:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
						{
							double fltVal = cell.ToDouble();
							// These bounds match the magnitude of decimal.MaxValue, which keeps
							// the explicit conversion within range. Fractions are kept here,
							// unlike in the integer cases.
							if (fltVal <= 7.922816251426434E+28 && fltVal >= -7.922816251426434E+28)
							{
								dr[index] = (decimal)fltVal;
								break;
							}
						}
						if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.DateTime:
						if (kind == CellKind6.Number || kind == CellKind6.DateTime)
							dr[index] = cell.ToDateTime();
						else if (throwOnError)
							throw new FormulaException(ErrorCode3.TypeMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + cell.FormatPosition() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
						break;
					case TypeCode.String:
						// Any cell kind is accepted for a String column and is stored as its text.
						dr[index] = cell.Text();
						break;
					// Column types not listed, such as Byte or Single, are left unset with no
					// error.
					default:
						break;
				}
			}
			// This point is reached only when the worksheet row exists, so each added DataRow maps
			// to a real worksheet row.
			dataTable.Rows.Add(dr);
		}
	}
	#endregion    //Methods
}
