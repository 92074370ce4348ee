/*
 * Evaluates three operations on a parsed node A_0, each reading its arguments from A_0.ᜃ() and
 * evaluating them through ឫ against A_1. ᝫ chooses between its second and third argument by a
 * boolean condition, element by element when the condition evaluates to a jagged array. ᝪ selects
 * a row, a column or a cell by one-based offsets from an array, a sprᵘ reference or a plain value.
 * ᝩ derives the bool passed to ᜁ from an optional second argument. Where a condition or an offset
 * evaluates to bfq, that value is returned as the result.
 */
using System;

internal partial class sprᮤ
{
	private object ᝫ(wu A_0, abp A_1)
	{
		if (A_0.ᜃ() == null)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.ᝀ());
		}
		// Only two or three arguments are accepted. With two, a false condition yields false
		// instead of a third value.
		if (A_0.ᜃ().Count != 2 && A_0.ᜃ().Count != 3)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.ᝀ());
		}
		object condition = ឫ((wu)A_0.ᜃ()[0], A_1);
		if (condition is bfq)
		{
			return condition;
		}
		// The second argument's emptiness is read before evaluation, so in the array path an empty
		// true branch yields sprⱠ.het instead of its evaluated value.
		bool trueArgumentEmpty = ((wu)A_0.ᜃ()[1]).ᜂ();
		if (condition is object[][])
		{
			object trueArgument = ឫ((wu)A_0.ᜃ()[1], A_1);
			object falseArgument = null;
			if (A_0.ᜃ().Count == 3)
			{
				falseArgument = ឫ((wu)A_0.ᜃ()[2], A_1);
			}
			object[] arguments = new object[3];
			arguments[0] = condition;
			arguments[1] = trueArgument;
			arguments[2] = falseArgument;
			// The result of sprᩚ.ᜀ is read as three jagged arrays at positions 0 to 2, and the
			// loop indexes all three with the same row and column.
			object[] arrays = sprᩚ.ᜀ(arguments);
			object[][] conditions = (object[][])arrays[0];
			object[][] trueValues = (object[][])arrays[1];
			object[][] falseValues = (object[][])arrays[2];
			object[][] result = new object[conditions.Length][];
			for (int row = 0; row < conditions.Length; row++)
			{
				// A null condition row leaves a null row in the result.
				if (conditions[row] == null)
				{
					continue;
				}
				object[] conditionRow = conditions[row];
				result[row] = new object[conditionRow.Length];
				for (int column = 0; column < conditionRow.Length; column++)
				{
					// Each element is converted by bbj.ᜃ. The first one that does not come back as
					// bool is returned in place of the whole array.
					object value = bbj.ᜃ(conditionRow[column], mrd.ᜧ().mem());
					if (!(value is bool))
					{
						return value;
					}
					if ((bool)value)
					{
						if (trueArgumentEmpty)
						{
							result[row][column] = sprⱠ.het;
						}
						else if (trueValues != null && trueValues[row] != null)
						{
							// When trueValues, falseValues or the needed row is null, that cell
							// stays null.
							result[row][column] = trueValues[row][column];
						}
					}
					else if (A_0.ᜃ().Count == 2)
					{
						result[row][column] = false;
					}
					else if (falseValues != null && falseValues[row] != null)
					{
						result[row][column] = falseValues[row][column];
					}
				}
			}
			return result;
		}
		// A scalar condition evaluates only the chosen branch, so the other argument is never run.
		object single = bbj.ᜃ(condition, mrd.ᜧ().mem());
		if (!(single is bool))
		{
			return single;
		}
		if ((bool)single)
		{
			return ឫ((wu)A_0.ᜃ()[1], A_1);
		}
		if (A_0.ᜃ().Count == 2)
		{
			return false;
		}
		return ឫ((wu)A_0.ᜃ()[2], A_1);
	}

	private object ᝪ(wu A_0, abp A_1)
	{
		if (A_0.ᜃ() == null)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + A_1.ᝀ());
		}
		object source = ឫ((wu)A_0.ᜃ()[0], A_1);
		// Row and column default to 1 when omitted or empty, so a one-argument call picks the
		// first element.
		object rowValue = 1d;
		if (A_0.ᜃ().Count > 1)
		{
			wu rowArgument = (wu)A_0.ᜃ()[1];
			if (!rowArgument.ᜂ())
			{
				rowValue = ឫ(rowArgument, A_1);
				rowValue = bbj.ᜁ(rowValue, mrd.ᜧ().mem());
				if (rowValue != null && rowValue is bfq)
				{
					return rowValue;
				}
			}
		}
		object columnValue = 1d;
		if (A_0.ᜃ().Count > 2)
		{
			wu columnArgument = (wu)A_0.ᜃ()[2];
			if (!columnArgument.ᜂ())
			{
				columnValue = ឫ(columnArgument, A_1);
				columnValue = bbj.ᜁ(columnValue, mrd.ᜧ().mem());
				if (columnValue != null && columnValue is bfq)
				{
					return columnValue;
				}
			}
		}
		// Both offsets must be doubles after conversion by bbj.ᜁ; otherwise bfq.ᜈ is returned.
		if (!(rowValue is double) || !(columnValue is double))
		{
			return bfq.ᜈ;
		}
		if (source is Array)
		{
			object[] rows = (object[])source;
			if (rows.Length == 0)
			{
				return bfq.ᜆ;
			}
			// Row 0 selects a whole column. For example, column 2 of a three-row array gives
			// {{r0[1]},{r1[1]},{r2[1]}}, while a one-row array gives its element directly.
			int index = (int)hs.ᜃ(rowValue);
			if (index == 0)
			{
				index = (int)hs.ᜃ(columnValue);
				index--;
				object[] firstRow = (object[])rows[0];
				if (index > firstRow.Length - 1)
				{
					return bfq.ᜆ;
				}
				if (rows.Length == 1)
				{
					return firstRow[index];
				}
				object[][] column = new object[rows.Length][];
				for (int row = 0; row < rows.Length; row++)
				{
					object[] currentRow = (object[])rows[row];
					column[row] = new object[] { currentRow[index] };
				}
				return column;
			}
			// Offsets are one-based, so row 3 becomes index 2. A row past the end of a one-row
			// array is used as a column index into that row instead: row 3 on {{a,b,c}} gives c.
			index--;
			if (index > rows.Length - 1)
			{
				if (rows.Length != 1)
				{
					return bfq.ᜆ;
				}
				object[] onlyRow = (object[])rows[0];
				if (index >= onlyRow.Length)
				{
					return bfq.ᜆ;
				}
				return onlyRow[index];
			}
			if (index < 0)
			{
				return bfq.ᜆ;
			}
			object[] selectedRow = (object[])rows[index];
			index = (int)hs.ᜃ(columnValue);
			// Column 0 returns the whole selected row. The row is wrapped in a one-element array
			// unless it holds a single value.
			if (index == 0)
			{
				if (selectedRow.Length == 1)
				{
					return selectedRow[0];
				}
				object[] wrapped = new object[1];
				wrapped[0] = selectedRow;
				return wrapped;
			}
			index--;
			if (index < 0 || index > selectedRow.Length - 1)
			{
				return bfq.ᜆ;
			}
			return selectedRow[index];
		}
		// A value that is neither an array nor a sprᵘ is returned only for offsets 1 and 1.
		if (!(source is sprᵘ))
		{
			if ((int)hs.ᜃ(rowValue) != 1)
			{
				return bfq.ᜆ;
			}
			if ((int)hs.ᜃ(columnValue) != 1)
			{
				return bfq.ᜆ;
			}
			return source;
		}
		sprᵘ reference = (sprᵘ)source;
		// The rows of the reference run from area.nxq to area.ᜁ and its columns from area.ᜂ to
		// area.ᜃ.
		atu sheet = mrd.omn().ᜊ(reference.ᜁ).gxf();
		aqb area = reference.ᜃ;
		int rowOffset = (int)hs.ᜃ(rowValue);
		int columnOffset = (int)hs.ᜃ(columnValue);
		if (rowOffset == 0)
		{
			int firstColumn;
			int lastColumn;
			if (columnOffset == 0)
			{
				firstColumn = area.ᜂ;
				lastColumn = area.ᜃ;
			}
			else
			{
				columnOffset--;
				firstColumn = area.ᜂ + columnOffset;
				lastColumn = firstColumn;
			}
			if (firstColumn > area.ᜃ)
			{
				return bfq.ᜆ;
			}
			// A one-row area collapses to the single cell at firstColumn, and a missing cell
			// yields null.
			if (area.nxq == area.ᜁ)
			{
				abp cell = sheet.ᜄ(area.nxq, firstColumn);
				if (cell == null)
				{
					return null;
				}
				return ᜀ(cell);
			}
			string columnParent = (A_0.ᜅ() != null) ? A_0.ᜅ().ᜀ() : null;
			// When the parent node's ᜀ() matches a fixed string, the narrowed area is stored back
			// into the reference, which is returned. Otherwise ᜀ builds the result from the sheet
			// range.
			if (columnParent != null && columnParent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				area.ᜂ = firstColumn;
				area.ᜃ = lastColumn;
				reference.ᜃ = area;
				return reference;
			}
			return ᜀ(A_0, sheet.owl(), A_1, area.nxq, area.ᜁ, firstColumn, lastColumn, false, true);
		}
		if (columnOffset == 0)
		{
			rowOffset--;
			int targetRow = area.nxq + rowOffset;
			if (targetRow > area.ᜁ)
			{
				return bfq.ᜆ;
			}
			if (area.ᜂ == area.ᜃ)
			{
				abp cell = sheet.ᜄ(targetRow, area.ᜂ);
				if (cell == null)
				{
					return null;
				}
				return ᜀ(cell);
			}
			string rowParent = (A_0.ᜅ() != null) ? A_0.ᜅ().ᜀ() : null;
			if (rowParent != null && rowParent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				area.nxq = targetRow;
				area.ᜁ = targetRow;
				reference.ᜃ = area;
				return reference;
			}
			return ᜀ(A_0, sheet.owl(), A_1, targetRow, targetRow, area.ᜂ, area.ᜃ, false);
		}
		rowOffset--;
		columnOffset--;
		// When both offsets are nonzero on a one-row area, the row offset is taken as the column
		// offset. For example, row 3 and column 1 read the third cell of that row.
		if (area.nxq == area.ᜁ && rowOffset > 0)
		{
			columnOffset = rowOffset;
			rowOffset = 0;
		}
		if (area.nxq + rowOffset > area.ᜁ)
		{
			return bfq.ᜆ;
		}
		if (area.ᜂ + columnOffset > area.ᜃ)
		{
			return bfq.ᜆ;
		}
		int cellRow = area.nxq + rowOffset;
		int cellColumn = area.ᜂ + columnOffset;
		// The reference is returned narrowed to one cell when the parent, or the grandparent where
		// the parent matches the first string, matches one of two fixed strings. Otherwise the
		// cell is read through ᜀ.
		if (A_0.ᜅ() != null)
		{
			string parent = A_0.ᜅ().ᜀ();
			if (parent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				parent = A_0.ᜅ().ᜅ().ᜀ();
			}
			if (parent != null && (parent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) || parent == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
			{
				area.nxq = cellRow;
				area.ᜁ = cellRow;
				area.ᜂ = cellColumn;
				area.ᜃ = cellColumn;
				reference.ᜃ = area;
				return reference;
			}
		}
		abp target = sheet.ᜄ(cellRow, cellColumn);
		if (target == null)
		{
			return null;
		}
		return ᜀ(target);
	}

	private object ᝩ(wu A_0, abp A_1)
	{
		if (A_0.ᜃ().Count != 1)
		{
			if (A_0.ᜃ().Count == 2)
			{
				wu item = (wu)A_0.ᜃ()[1];
				object obj = ឫ(item, A_1);
				// The flag comes from the second argument. A double with a fractional part passes
				// true and a whole double passes false, so 2.5 gives true and 2.0 gives false. A
				// bool passes itself, and any other type returns bfq.ᜆ.
				switch (System.Type.GetTypeCode(obj.GetType()))
				{
				case TypeCode.Double:
					if (!(System.Math.Abs((double)obj - (int)(double)obj) < double.Epsilon))
					{
						return ᜁ(A_0, A_1, true);
					}
					return ᜁ(A_0, A_1, false);
				case TypeCode.Boolean:
					return ᜁ(A_0, A_1, (bool)obj);
				}
				return bfq.ᜆ;
			}
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + A_1.ᝀ());
		}
		// A single argument always passes true.
		return ᜁ(A_0, A_1, true);
	}
}
