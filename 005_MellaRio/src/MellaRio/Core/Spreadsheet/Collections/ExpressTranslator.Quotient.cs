/*
 * Evaluates three formula functions on a parsed token by evaluating its child tokens recursively
 * through ឫ with the same context. The three are a conditional choice, a row and column lookup,
 * and a call that forwards to ᜁ with a boolean flag. Values are coerced by bbc helpers using
 * mpu.ᜧ().mdd(), and a bfh value from the condition, or from row and column coercion, is passed
 * straight back. The conditional accepts a scalar condition or jagged arrays, and the lookup
 * accepts jagged arrays, plain values or sprᵚ references.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.SpreadSheet.Collections
{
	internal partial class ExpressTranslator
	{
		private object EvaluateIf(wn token, abl context)
		{
			// Two or three children are required; a null list or any other count throws an xf
			// built from context.kco().ouz().ᜮ() and context.ᝀ().
			if (token.ᜃ() == null || (token.ᜃ().Count != 2 && token.ᜃ().Count != 3))
			{
				throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 11) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 11) + context.ᝀ());
			}
			object condition = ឫ((wn)token.ᜃ()[0], context);
			if (condition is bfh)
			{
				return condition;
			}
			// This is read before branching because only the array path uses it: when it is true,
			// every true element becomes sprⱟ.hdl instead of a value from the evaluated true
			// branch.
			bool trueIsEmpty = ((wn)token.ᜃ()[1]).ᜂ();
			if (!(condition is object[][]))
			{
				// With a scalar condition only the chosen branch is evaluated, and a coercion
				// result that is not a bool becomes the function's result.
				object conditionValue = bbc.ᜃ(condition, mpu.ᜧ().mdd());
				if (!(conditionValue is bool))
				{
					return conditionValue;
				}
				if ((bool)conditionValue)
				{
					return ឫ((wn)token.ᜃ()[1], context);
				}
				if (token.ᜃ().Count != 2)
				{
					return ឫ((wn)token.ᜃ()[2], context);
				}
				// With no false branch, a false condition yields false.
				return false;
			}
			// Array path: both branches are evaluated up front, and sprᩜ.ᜀ returns condition, true
			// and false values as jagged arrays at indexes 0, 1 and 2.
			object trueValue = ឫ((wn)token.ᜃ()[1], context);
			object falseValue = null;
			if (token.ᜃ().Count == 3)
			{
				falseValue = ឫ((wn)token.ᜃ()[2], context);
			}
			object[] parts = sprᩜ.ᜀ(new object[] { condition, trueValue, falseValue });
			object[][] conditions = (object[][])parts[0];
			object[][] trueValues = (object[][])parts[1];
			object[][] falseValues = (object[][])parts[2];
			// The output has one row per condition row; null condition rows stay null, as do cells
			// whose branch row is null.
			object[][] array = new object[conditions.Length][];
			int rowIndex = 0;
			while (rowIndex < conditions.Length)
			{
				if (conditions[rowIndex] != null)
				{
					object[] row = conditions[rowIndex];
					array[rowIndex] = new object[row.Length];
					int colIndex = 0;
					while (colIndex < row.Length)
					{
						object value = bbc.ᜃ(row[colIndex], mpu.ᜧ().mdd());
						if (!(value is bool))
						{
							// The first non-bool element aborts the whole array and becomes the
							// result.
							return value;
						}
						if ((bool)value)
						{
							if (trueIsEmpty)
							{
								array[rowIndex][colIndex] = sprⱟ.hdl;
							}
							else if (trueValues != null && trueValues[rowIndex] != null)
							{
								array[rowIndex][colIndex] = trueValues[rowIndex][colIndex];
							}
						}
						else if (token.ᜃ().Count == 2)
						{
							// Example with two children: conditions [[true,false]] and true values
							// [[1,2]] give [[1,false]].
							array[rowIndex][colIndex] = false;
						}
						else if (falseValues != null && falseValues[rowIndex] != null)
						{
							array[rowIndex][colIndex] = falseValues[rowIndex][colIndex];
						}
						colIndex++;
					}
				}
				rowIndex++;
			}
			return array;
		}

		private object EvaluateIndex(wn token, abl context)
		{
			// A null child list throws; the row and column below default to 1 when they are
			// omitted or their token reports ᜂ().
			if (token.ᜃ() == null)
			{
				throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 5) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 5) + context.ᝀ());
			}
			object source = ឫ((wn)token.ᜃ()[0], context);
			object rowValue = 1d;
			if (token.ᜃ().Count > 1)
			{
				wn rowToken = (wn)token.ᜃ()[1];
				if (!rowToken.ᜂ())
				{
					rowValue = ឫ(rowToken, context);
					rowValue = bbc.ᜁ(rowValue, mpu.ᜧ().mdd());
					if (rowValue is bfh)
					{
						return rowValue;
					}
				}
			}
			object columnValue = 1d;
			if (token.ᜃ().Count > 2)
			{
				wn columnToken = (wn)token.ᜃ()[2];
				if (!columnToken.ᜂ())
				{
					columnValue = ឫ(columnToken, context);
					columnValue = bbc.ᜁ(columnValue, mpu.ᜧ().mdd());
					if (columnValue is bfh)
					{
						return columnValue;
					}
				}
			}
			// Row and column must both end up as doubles after coercion, otherwise bfh.ᜈ is
			// returned.
			if (!(rowValue is double) || !(columnValue is double))
			{
				return bfh.ᜈ;
			}

			if (source is Array)
			{
				object[] rows = (object[])source;
				if (rows.Length == 0)
				{
					return bfh.ᜆ;
				}
				int index = (int)hp.ᜃ(rowValue);
				// Row 0 selects a whole column: column 2 over [[a,b],[c,d]] gives [[b],[d]], or
				// just b when there is one row.
				if (index == 0)
				{
					index = (int)hp.ᜃ(columnValue);
					index--;
					object[] firstRow = (object[])rows[0];
					if (index < 0 || index > firstRow.Length - 1)
					{
						return bfh.ᜆ;
					}
					if (rows.Length == 1)
					{
						return firstRow[index];
					}
					object[][] column = new object[rows.Length][];
					int rowIndex = 0;
					while (rowIndex < rows.Length)
					{
						object[] row = (object[])rows[rowIndex];
						column[rowIndex] = new object[] { row[index] };
						rowIndex++;
					}
					return column;
				}
				// This converts the 1-based row to 0-based. A row past the end on a one-row array
				// is reused as a column index, so row 3 on [[a,b,c]] gives c.
				index--;
				if (index > rows.Length - 1)
				{
					if (rows.Length != 1)
					{
						return bfh.ᜆ;
					}
					object[] singleRow = (object[])rows[0];
					if (index >= singleRow.Length)
					{
						return bfh.ᜆ;
					}
					return singleRow[index];
				}
				if (index < 0)
				{
					return bfh.ᜆ;
				}
				object[] selectedRow = (object[])rows[index];
				index = (int)hp.ᜃ(columnValue);
				// Column 0 returns the whole selected row, wrapped as a one-row jagged array
				// unless it holds a single element.
				if (index == 0)
				{
					if (selectedRow.Length == 1)
					{
						return selectedRow[0];
					}
					return new object[] { selectedRow };
				}
				index--;
				if (index < 0 || index > selectedRow.Length - 1)
				{
					return bfh.ᜆ;
				}
				return selectedRow[index];
			}

			if (!(source is sprᵚ))
			{
				// A value that is neither an array nor a reference acts as 1x1: only row 1, column
				// 1 returns it.
				if ((int)hp.ᜃ(rowValue) != 1 || (int)hp.ᜃ(columnValue) != 1)
				{
					return bfh.ᜆ;
				}
				return source;
			}

			sprᵚ reference = (sprᵚ)source;
			// In the area, nwh..ᜁ is the row span and ᜂ..ᜃ the column span, as the bounds checks
			// below use them.
			atq sheet = mpu.ola().ᜊ(reference.ᜁ).gvx();
			apx area = reference.ᜃ;
			int rowOffset = (int)hp.ᜃ(rowValue);
			int columnOffset = (int)hp.ᜃ(columnValue);
			string name;

			// With row 0, column 0 keeps all columns; otherwise one column is picked, e.g. area
			// columns 3..6 and column 2 give column 4.
			if (rowOffset == 0)
			{
				int firstColumn = 0;
				int lastColumn = 0;
				if (columnOffset == 0)
				{
					firstColumn = area.ᜂ;
					lastColumn = area.ᜃ;
				}
				else
				{
					columnOffset--;
					lastColumn = firstColumn = area.ᜂ + columnOffset;
				}
				if (firstColumn > area.ᜃ)
				{
					return bfh.ᜆ;
				}
				// A single-row area yields one cell's value through ᜀ(cell), or null where the
				// sheet has no cell.
				if (area.nwh == area.ᜁ)
				{
					abl cell = sheet.ᜄ(area.nwh, firstColumn);
					if (cell == null)
					{
						return null;
					}
					return ᜀ(cell);
				}
				// When the token's ᜅ().ᜀ() name matches, the reference itself is narrowed and
				// returned instead of its values.
				if (token.ᜅ() != null && (name = token.ᜅ().ᜀ()) != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					area.ᜂ = firstColumn;
					area.ᜃ = lastColumn;
					reference.ᜃ = area;
					return reference;
				}
				return ᜀ(token, sheet.ouz(), context, area.nwh, area.ᜁ, firstColumn, lastColumn, false, true);
			}

			// Column 0 with a nonzero row selects one row, e.g. area rows 10..20 and row 3 give
			// row 12.
			if (columnOffset == 0)
			{
				rowOffset--;
				int row = area.nwh + rowOffset;
				if (row > area.ᜁ)
				{
					return bfh.ᜆ;
				}
				if (area.ᜂ == area.ᜃ)
				{
					abl cell = sheet.ᜄ(row, area.ᜂ);
					if (cell == null)
					{
						return null;
					}
					return ᜀ(cell);
				}
				if (token.ᜅ() != null && (name = token.ᜅ().ᜀ()) != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					area.nwh = row;
					area.ᜁ = row;
					reference.ᜃ = area;
					return reference;
				}
				return ᜀ(token, sheet.ouz(), context, row, row, area.ᜂ, area.ᜃ, false);
			}

			rowOffset--;
			columnOffset--;
			// On a one-row area a row above 1 is treated as the column and the column argument is
			// ignored, so row 4 picks the fourth column.
			if (area.nwh == area.ᜁ && rowOffset > 0)
			{
				columnOffset = rowOffset;
				rowOffset = 0;
			}
			if (area.nwh + rowOffset > area.ᜁ || area.ᜂ + columnOffset > area.ᜃ)
			{
				return bfh.ᜆ;
			}
			int cellRow = area.nwh + rowOffset;
			int cellColumn = area.ᜂ + columnOffset;
			// Depending on the ᜅ().ᜀ() name, or the ᜅ().ᜅ() name when the first one matches, the
			// reference collapses to the single cell and is returned instead of its value.
			if (token.ᜅ() != null)
			{
				name = token.ᜅ().ᜀ();
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					name = token.ᜅ().ᜅ().ᜀ();
				}
				if (name != null && (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
				{
					area.nwh = area.ᜁ = cellRow;
					area.ᜂ = area.ᜃ = cellColumn;
					reference.ᜃ = area;
					return reference;
				}
			}
			abl result = sheet.ᜄ(cellRow, cellColumn);
			if (result == null)
			{
				return null;
			}
			return ᜀ(result);
		}

		private object EvaluateWithFlag(wn token, abl context)
		{
			// With one child ᜁ gets true; with two the flag comes from the second child.
			if (token.ᜃ().Count == 1)
			{
				return ᜁ(token, context, true);
			}
			if (token.ᜃ().Count != 2)
			{
				throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 4) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蘎㗀冂嫄帆㮈⩊჌䱎᧐犒圔", 4) + context.ᝀ());
			}
			object flag = ឫ((wn)token.ᜃ()[1], context);
			TypeCode typeCode = Type.GetTypeCode(flag.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				return ᜁ(token, context, (bool)flag);
			}
			if (typeCode == TypeCode.Double)
			{
				double number = (double)flag;
				// A whole-number double gives false and a fractional one true: 0 or 5 give false,
				// 2.5 gives true.
				if (Math.Abs(number - (int)number) < double.Epsilon)
				{
					return ᜁ(token, context, false);
				}
				return ᜁ(token, context, true);
			}
			// A flag that is neither bool nor double yields bfh.ᜆ.
			return bfh.ᜆ;
		}
	}
}
