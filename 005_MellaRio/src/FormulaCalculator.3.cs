/*
 * Evaluates three spreadsheet functions for a formula cell: a conditional that chooses between
 * argument results, an index lookup into arrays or sheet ranges, and a function whose optional
 * second argument picks the flag passed to EvaluateSwitched. Each method evaluates its argument
 * nodes through Evaluate with the same cell and converts values with the culture from mpo's
 * options. Problems found in values come back as ErrorValue results, while a wrong argument count
 * throws FormulaException carrying the worksheet name and cell address. Array values are jagged
 * arrays of rows, and range results are either a narrowed RangeReference or values read through
 * GetCellValue and GetRangeValues.
 */
using System;

internal partial class FormulaCalculator
{
	private object EvaluateIf(FormulaNode node, FormulaCell cell)
	{
		if (node.GetArguments() == null || (node.GetArguments().Count != 2 && node.GetArguments().Count != 3))
		{
			throw new FormulaException(FormulaErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.GetCellCollection().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.GetAddress());
		}

		// The condition is evaluated first, so an error in it is returned before either branch is
		// evaluated.
		object condition = Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (condition is ErrorValue)
		{
			return condition;
		}

		// An empty second argument produces a blank element in array mode instead of a value taken
		// from the evaluated missing node.
		bool valueIfTrueMissing = ((FormulaNode)node.GetArguments()[1]).IsMissing();
		if (condition is object[][])
		{
			// In array mode both branches are evaluated up front, because different elements may
			// take different branches.
			object valueIfTrue = Evaluate((FormulaNode)node.GetArguments()[1], cell);
			object valueIfFalse = null;
			if (node.GetArguments().Count == 3)
			{
				valueIfFalse = Evaluate((FormulaNode)node.GetArguments()[2], cell);
			}

			// The three values are aligned together and read back by position; with two arguments
			// the third is null, and rows are then indexed by the condition's i and j.
			object[] arrays = FormulaArrays.Align(new object[] { condition, valueIfTrue, valueIfFalse });
			object[][] conditions = (object[][])arrays[0];
			object[][] trueValues = (object[][])arrays[1];
			object[][] falseValues = (object[][])arrays[2];
			object[][] result = new object[conditions.Length][];
			for (int i = 0; i < conditions.Length; i++)
			{
				// A null condition row leaves the matching result row null.
				if (conditions[i] == null)
				{
					continue;
				}

				object[] conditionRow = conditions[i];
				result[i] = new object[conditionRow.Length];
				for (int j = 0; j < conditionRow.Length; j++)
				{
					// One element that does not convert to a boolean ends the whole call, and that
					// conversion result is returned in place of the array.
					object test = ValueConverter.ToBoolean(conditionRow[j], mpo.GetOptions().GetCulture());
					if (!(test is bool))
					{
						return test;
					}

					if ((bool)test)
					{
						if (valueIfTrueMissing)
						{
							result[i][j] = BlankValue.Instance;
						}
						else if (trueValues != null && trueValues[i] != null)
						{
							result[i][j] = trueValues[i][j];
						}
					}
					else if (node.GetArguments().Count == 2)
					{
						// The two-argument form gives false for false elements, as the scalar path
						// does below.
						result[i][j] = false;
					}
					else if (falseValues != null && falseValues[i] != null)
					{
						result[i][j] = falseValues[i][j];
					}
				}
			}

			return result;
		}

		// Scalar path: only the chosen branch is evaluated.
		object flag = ValueConverter.ToBoolean(condition, mpo.GetOptions().GetCulture());
		if (!(flag is bool))
		{
			return flag;
		}

		if ((bool)flag)
		{
			return Evaluate((FormulaNode)node.GetArguments()[1], cell);
		}

		if (node.GetArguments().Count == 2)
		{
			return false;
		}

		return Evaluate((FormulaNode)node.GetArguments()[2], cell);
	}

	private object EvaluateIndex(FormulaNode node, FormulaCell cell)
	{
		if (node.GetArguments() == null)
		{
			throw new FormulaException(FormulaErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.GetCellCollection().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.GetAddress());
		}

		object reference = Evaluate((FormulaNode)node.GetArguments()[0], cell);
		// Row and column default to 1 when the argument is absent or empty; both are 1-based, and
		// 0 selects a whole column or row.
		object rowValue = 1d;
		if (node.GetArguments().Count > 1)
		{
			FormulaNode rowNode = (FormulaNode)node.GetArguments()[1];
			if (!rowNode.IsMissing())
			{
				rowValue = Evaluate(rowNode, cell);
				rowValue = ValueConverter.ToNumber(rowValue, mpo.GetOptions().GetCulture());
				if (rowValue != null && rowValue is ErrorValue)
				{
					return rowValue;
				}
			}
		}

		object columnValue = 1d;
		if (node.GetArguments().Count > 2)
		{
			FormulaNode columnNode = (FormulaNode)node.GetArguments()[2];
			if (!columnNode.IsMissing())
			{
				columnValue = Evaluate(columnNode, cell);
				columnValue = ValueConverter.ToNumber(columnValue, mpo.GetOptions().GetCulture());
				if (columnValue != null && columnValue is ErrorValue)
				{
					return columnValue;
				}
			}
		}

		// Anything other than a double after conversion, such as null, gives ErrorValue.Value.
		if (!(rowValue is double) || !(columnValue is double))
		{
			return ErrorValue.Value;
		}

		if (reference is Array)
		{
			object[] rows = (object[])reference;
			if (rows.Length == 0)
			{
				return ErrorValue.Reference;
			}

			// Array reference: row 2 and column 3 on a 3x3 array give rows[1], then element 2 of
			// that row.
			int index = (int)NumberHelper.ToInteger(rowValue);
			if (index != 0)
			{
				index--;
				if (index <= rows.Length - 1)
				{
					if (index < 0)
					{
						return ErrorValue.Reference;
					}

					rows = (object[])rows[index];
					index = (int)NumberHelper.ToInteger(columnValue);
					// Column 0 returns the whole selected row, wrapped as a one-row array unless
					// it holds a single element.
					if (index == 0)
					{
						if (rows.Length != 1)
						{
							return new object[] { rows };
						}

						return rows[0];
					}

					index--;
					if (index <= rows.Length - 1)
					{
						return rows[index];
					}

					return ErrorValue.Reference;
				}

				// A row number past the last row is accepted only for a one-row array, where the
				// decremented row number indexes that row: row 3 on {a,b,c} gives c.
				if (rows.Length != 1)
				{
					return ErrorValue.Reference;
				}

				object[] singleRow = (object[])rows[0];
				if (index >= singleRow.Length)
				{
					return ErrorValue.Reference;
				}

				return singleRow[index];
			}

			// Row 0 selects one column from every row, returned as one-element rows, or as a plain
			// element when there is only one row.
			index = (int)NumberHelper.ToInteger(columnValue);
			index--;
			object[] row = (object[])rows[0];
			if (index > row.Length - 1)
			{
				return ErrorValue.Reference;
			}

			if (rows.Length == 1)
			{
				return row[index];
			}

			object[][] column = new object[rows.Length][];
			for (int i = 0; i < rows.Length; i++)
			{
				row = (object[])rows[i];
				column[i] = new object[] { row[index] };
			}

			return column;
		}

		if (reference is RangeReference)
		{
			// Range reference: offsets count from the area's first row and column, and cells that
			// do not exist yield null.
			RangeReference range = (RangeReference)reference;
			CellCollection cells = mpo.GetWorksheets().GetByIndex(range.SheetIndex).GetCells();
			CellRange area = range.Range;
			int rowOffset = (int)NumberHelper.ToInteger(rowValue);
			int columnOffset = (int)NumberHelper.ToInteger(columnValue);
			// Row 0 keeps every row of the area and narrows the columns to the chosen one, or
			// keeps them all when the column is also 0.
			if (rowOffset == 0)
			{
				int firstColumn = 0;
				int lastColumn = 0;
				if (columnOffset == 0)
				{
					firstColumn = area.FirstColumn;
					lastColumn = area.LastColumn;
				}
				else
				{
					columnOffset--;
					lastColumn = firstColumn = area.FirstColumn + columnOffset;
				}

				if (firstColumn > area.LastColumn)
				{
					return ErrorValue.Reference;
				}

				if (area.FirstRow == area.LastRow)
				{
					FormulaCell target = cells.GetCell(area.FirstRow, firstColumn);
					if (target == null)
					{
						return null;
					}

					return GetCellValue(target);
				}

				// Under this particular parent function the narrowed area is written back into the
				// reference and returned, so the caller receives a range and not values.
				if (node.GetParent() != null && node.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					area.FirstColumn = firstColumn;
					area.LastColumn = lastColumn;
					range.Range = area;
					return range;
				}

				return GetRangeValues(node, cells.GetWorksheet(), cell, area.FirstRow, area.LastRow, firstColumn, lastColumn, false, true);
			}

			// Column 0 with a nonzero row selects that single row across all the area's columns.
			if (columnOffset == 0)
			{
				rowOffset--;
				int targetRow = area.FirstRow + rowOffset;
				if (targetRow > area.LastRow)
				{
					return ErrorValue.Reference;
				}

				if (area.FirstColumn == area.LastColumn)
				{
					FormulaCell target = cells.GetCell(targetRow, area.FirstColumn);
					if (target == null)
					{
						return null;
					}

					return GetCellValue(target);
				}

				if (node.GetParent() != null && node.GetParent().GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					area.FirstRow = targetRow;
					area.LastRow = targetRow;
					range.Range = area;
					return range;
				}

				return GetRangeValues(node, cells.GetWorksheet(), cell, targetRow, targetRow, area.FirstColumn, area.LastColumn, false);
			}

			rowOffset--;
			columnOffset--;
			// For a one-row area the row number acts as the column: row 3, column 1 gives
			// rowOffset 2 and columnOffset 0, which become columnOffset 2 and rowOffset 0.
			if (area.FirstRow == area.LastRow && rowOffset > 0)
			{
				columnOffset = rowOffset;
				rowOffset = 0;
			}

			if (area.FirstRow + rowOffset > area.LastRow || area.FirstColumn + columnOffset > area.LastColumn)
			{
				return ErrorValue.Reference;
			}

			int cellRow = area.FirstRow + rowOffset;
			int cellColumn = area.FirstColumn + columnOffset;
			// If the parent has the first checked name, the grandparent's name is tested instead;
			// a match returns a one-cell RangeReference in place of the cell's value.
			if (node.GetParent() != null)
			{
				string parentName = node.GetParent().GetName();
				if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					parentName = node.GetParent().GetParent().GetName();
				}

				if (parentName != null && (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
				{
					area.LastRow = area.FirstRow = cellRow;
					area.LastColumn = area.FirstColumn = cellColumn;
					range.Range = area;
					return range;
				}
			}

			FormulaCell resultCell = cells.GetCell(cellRow, cellColumn);
			if (resultCell == null)
			{
				return null;
			}

			return GetCellValue(resultCell);
		}

		// Any other reference counts as a single value and accepts only row 1 and column 1.
		if ((int)NumberHelper.ToInteger(rowValue) != 1 || (int)NumberHelper.ToInteger(columnValue) != 1)
		{
			return ErrorValue.Reference;
		}

		return reference;
	}

	private object EvaluateWithOptionalSwitch(FormulaNode node, FormulaCell cell)
	{
		// With one argument the flag passed on is true. A boolean second argument passes through
		// unchanged. A whole-number double such as 2 gives false, a fractional one such as 2.5
		// gives true, and any other type yields ErrorValue.Reference.
		if (node.GetArguments().Count == 1)
		{
			return EvaluateSwitched(node, cell, true);
		}

		if (node.GetArguments().Count != 2)
		{
			throw new FormulaException(FormulaErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.GetCellCollection().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.GetAddress());
		}

		FormulaNode switchNode = (FormulaNode)node.GetArguments()[1];
		object switchValue = Evaluate(switchNode, cell);
		TypeCode typeCode = Type.GetTypeCode(switchValue.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return EvaluateSwitched(node, cell, (bool)switchValue);
		}

		if (typeCode == TypeCode.Double)
		{
			double number = (double)switchValue;
			if (Math.Abs(number - (int)number) < double.Epsilon)
			{
				return EvaluateSwitched(node, cell, false);
			}

			return EvaluateSwitched(node, cell, true);
		}

		return ErrorValue.Reference;
	}
}
