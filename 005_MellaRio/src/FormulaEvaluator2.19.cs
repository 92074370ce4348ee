/*
 * Picks one element, row or column out of the first argument, using optional 1-based row and
 * column positions that default to 1, while EvaluateLogical below chooses a boolean flag for
 * EvaluateCell. The source can be a jagged array of rows, a RangeReference, or a plain value. Each
 * position is evaluated with aaqy and converted with ValueConverter.amix, and any ErrorValue is
 * returned at once. A position of zero selects a whole row or column. For references, the result
 * is either a narrowed reference, chosen by comparing the parent node's rau() to a key, or cell
 * content from ResolveValue, EvaluateFunction or FillRangeValues.
 */
using System;

internal partial class FormulaEvaluator2 {
	private object EvaluateArguments(FormulaNode A_0, CellValue8 A_1) {
		var col = 11;
		if (A_0.rat() == null) {
			throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col) + A_1.ToAddress());
		}

		object source = aaqy((FormulaNode)A_0.rat()[0], A_1);
		// Stays 1.0 when the second argument is absent or rar() is true for its node, so it reads
		// as row 1.
		object rowValue = 1.0;
		if (A_0.rat().Count > 1) {
			var rowNode = (FormulaNode)A_0.rat()[1];
			if (!rowNode.rar()) {
				rowValue = aaqy(rowNode, A_1);
				rowValue = ValueConverter.amix(rowValue, Context.afnp().zqe());
				if (rowValue is ErrorValue) {
					return rowValue;
				}
			}
		}

		object columnValue = 1.0;
		if (A_0.rat().Count > 2) {
			var columnNode = (FormulaNode)A_0.rat()[2];
			if (!columnNode.rar()) {
				columnValue = aaqy(columnNode, A_1);
				columnValue = ValueConverter.amix(columnValue, Context.afnp().zqe());
				if (columnValue is ErrorValue) {
					return columnValue;
				}
			}
		}

		// Positions that still are not doubles after conversion give error 8; below, the doubles
		// are truncated to int.
		if (!(rowValue is double) || !(columnValue is double)) {
			return (ErrorValue)8;
		}

		if (source is Array) {
			var rows = (object[])source;
			if (rows.Length == 0) {
				return (ErrorValue)6;
			}

			int index = (int)ValueConverter4.ToDouble(rowValue);
			// A row of zero with a column returns that column of every row as an N×1 array; with
			// one row only the bare element is returned.
			if (index == 0) {
				index = (int)ValueConverter4.ToDouble(columnValue);
				index--;
				var row = (object[])rows[0];
				if (index < 0 || index > row.Length - 1) {
					return (ErrorValue)6;
				}

				if (rows.Length == 1) {
					return row[index];
				}

				var column = new object[rows.Length][];
				for (int o = 0; o < rows.Length; o++) {
					row = (object[])rows[o];
					column[o] = new object[] { row[index] };
				}

				return column;
			}

			index--;
			if (index <= rows.Length - 1) {
				if (index < 0 || index > rows.Length) {
					return (ErrorValue)6;
				}

				// From here rows holds the chosen row's cells, and the column value indexes into
				// it.
				rows = (object[])rows[index];
				index = (int)ValueConverter4.ToDouble(columnValue);
				if (index == 0) {
					if (rows.Length != 1) {
						// A column of zero returns the whole row wrapped as a one-row array, or
						// the lone cell if the row has only one.
						return new object[] { rows };
					}

					return rows[0];
				}

				index--;
				if (index <= rows.Length - 1) {
					return rows[index];
				}

				return (ErrorValue)6;
			}

			// A row number past the last row is reused as a column index when the array has one
			// row. For {{10,20,30}} with row 3, index 2 gives 30 and the column argument is
			// ignored.
			if (rows.Length != 1) {
				return (ErrorValue)6;
			}

			var singleRow = (object[])rows[0];
			if (index >= singleRow.Length) {
				return (ErrorValue)6;
			}

			return singleRow[index];
		}

		if (source is RangeReference) {
			var reference = (RangeReference)source;
			// Rows run from aedv to aedw and columns from aedx to aedy, both inclusive, in the
			// sheet picked by bbff.
			CellGrid grid = Context.afnx().tco(reference.bbff).lnm();
			CellRange4 range = reference.bbfh;
			int rowOffset = (int)ValueConverter4.ToDouble(rowValue);
			int columnOffset = (int)ValueConverter4.ToDouble(columnValue);

			if (rowOffset == 0) {
				int firstColumn, lastColumn;
				if (columnOffset == 0) {
					firstColumn = range.aedx;
					lastColumn = range.aedy;
				} else {
					columnOffset--;
					lastColumn = firstColumn = range.aedx + columnOffset;
				}

				if (firstColumn > range.aedy) {
					return (ErrorValue)6;
				}

				// A single-row range yields the cell's resolved value, or null for a missing cell,
				// instead of a range.
				if (range.aedv == range.aedw) {
					CellValue8 cell = grid.agpy(range.aedv, firstColumn);
					if (cell == null) {
						return null;
					}

					return ResolveValue(cell);
				}

				string columnKey;
				// When the parent node's key matches, the reference is narrowed to the chosen
				// columns and returned rather than evaluated.
				if (A_0.ras() != null && (columnKey = A_0.ras().rau()) != null && columnKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col)) {
					range.aedx = firstColumn;
					range.aedy = lastColumn;
					reference.bbfh = range;
					return reference;
				}

				return EvaluateFunction(A_0, grid.agpp(), A_1, range.aedv, range.aedw, firstColumn, lastColumn, false, true);
			}

			if (columnOffset == 0) {
				rowOffset--;
				int rowIndex = range.aedv + rowOffset;
				if (rowIndex > range.aedw) {
					return (ErrorValue)6;
				}

				if (range.aedx == range.aedy) {
					CellValue8 cell = grid.agpy(rowIndex, range.aedx);
					if (cell == null) {
						return null;
					}

					return ResolveValue(cell);
				}

				string rowKey;
				if (A_0.ras() != null && (rowKey = A_0.ras().rau()) != null && rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col)) {
					range.aedv = rowIndex;
					range.aedw = rowIndex;
					reference.bbfh = range;
					return reference;
				}

				return FillRangeValues(A_0, grid.agpp(), A_1, rowIndex, rowIndex, range.aedx, range.aedy, false);
			}

			rowOffset--;
			columnOffset--;
			// For a single-row range a row above 1 is used as the column. With A1:C1 and row 2,
			// the offset moves to the column and B1 is read.
			if (range.aedv == range.aedw && rowOffset > 0) {
				columnOffset = rowOffset;
				rowOffset = 0;
			}

			if (range.aedv + rowOffset > range.aedw || range.aedx + columnOffset > range.aedy) {
				return (ErrorValue)6;
			}

			int targetRow = range.aedv + rowOffset;
			int targetColumn = range.aedx + columnOffset;
			if (A_0.ras() != null) {
				string key = A_0.ras().rau();
				if (key == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col)) {
					key = A_0.ras().ras().rau();
				}

				// In these key cases the reference is shrunk to the one target cell, so callers
				// receive a reference, not a value.
				if (key != null && (key == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col) || key == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", col))) {
					range.aedw = targetRow;
					range.aedv = targetRow;
					range.aedy = targetColumn;
					range.aedx = targetColumn;
					reference.bbfh = range;
					return reference;
				}
			}

			CellValue8 target = grid.agpy(targetRow, targetColumn);
			if (target == null) {
				return null;
			}

			return ResolveValue(target);
		}

		// A scalar source counts as a 1×1 array: only row 1, column 1 returns it unchanged.
		if ((int)ValueConverter4.ToDouble(rowValue) != 1 || (int)ValueConverter4.ToDouble(columnValue) != 1) {
			return (ErrorValue)6;
		}

		return source;
	}

	private object EvaluateLogical(FormulaNode A_0, CellValue8 A_1) {
		int e = 13;
		// With one argument the flag is true; with two it comes from the second argument's type,
		// and any other count throws.
		if (A_0.rat().Count == 1) {
			return EvaluateCell(A_0, A_1, true);
		}

		if (A_0.rat().Count != 2) {
			throw new RecordException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", e) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", e) + A_1.ToAddress());
		}

		var a = (FormulaNode)A_0.rat()[1];
		object b = aaqy(a, A_1);
		System.TypeCode d = b == null ? System.TypeCode.Empty : System.Type.GetTypeCode(b.GetType());
		if (d == System.TypeCode.Boolean) {
			return EvaluateCell(A_0, A_1, (bool)b);
		}

		// A double picks the flag by whether it holds a whole number; types other than bool and
		// double give error 6.
		if (d == System.TypeCode.Double) {
			double c = (double)b;
			if (System.Math.Abs(c - (int)c) < double.Epsilon) {
				return EvaluateCell(A_0, A_1, false);
			}

			return EvaluateCell(A_0, A_1, true);
		}

		return (ErrorValue)6;
	}
}
