using System;
using System.Collections;

/// <summary>
/// Shared helpers for inspecting aggregate expressions and collecting their values.
/// </summary>
internal class ExpressionScanner
{
	/// <summary>
	/// Determines whether the value kind of the expression is one of the subtotal kinds.
	/// </summary>
	/// <param name="formula"></param>
	/// <returns></returns>
	internal static bool IsSubtotalKind(CellState formula)
	{
		switch (formula.GetValueKind())
		{
			case ChartKind.Formula__SubTotal:
			case ChartKind.Array__SubTotal:
			case ChartKind.Reference__SubTotal:
			case ChartKind.Value__SubTotal:
			case ChartKind.Formula__SubTotal2:
			case ChartKind.Array__SubTotal2:
			case ChartKind.Reference__SubTotal2:
			case ChartKind.Value__SubTotal2:
			case ChartKind.Formula__SubTotal3:
			case ChartKind.Array__SubTotal3:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether a subtotal expression refers to at most one row and,
	/// when it refers to exactly one, whether that row is the default reference.
	/// </summary>
	/// <param name="formula"></param>
	/// <returns></returns>
	internal static bool IsSingleReferenceSubtotal(CellState formula)
	{
		switch (formula.GetValueKind())
		{
			case ChartKind.Formula__SubTotal:
			case ChartKind.Array__SubTotal:
			case ChartKind.Reference__SubTotal:
			case ChartKind.Value__SubTotal:
			case ChartKind.Formula__SubTotal2:
			case ChartKind.Array__SubTotal2:
			case ChartKind.Reference__SubTotal2:
			case ChartKind.Value__SubTotal2:
			case ChartKind.Formula__SubTotal3:
			case ChartKind.Array__SubTotal3:
				break;
			default:
				return false;
		}

		// With one row, a subtotal passes only when it has more than one name and that row is the
		// same object as the default reference; with no rows, at most one name is enough.
		if (formula.Rows().GetCount() > 1)
		{
			return false;
		}

		if (formula.Rows().GetCount() != 1)
		{
			return formula.Names().GetCount() <= 1;
		}

		if (formula.Names().GetCount() <= 1)
		{
			return false;
		}

		return object.ReferenceEquals(formula.Rows().GetItem(0), formula.DefaultReference());
	}

	/// <summary>
	/// Determines whether an expression with a single name is a plain count or average kind.
	/// </summary>
	/// <param name="formula"></param>
	/// <returns></returns>
	internal static bool IsSimpleAggregate(CellState formula)
	{
		if (formula.Names().GetCount() != 1)
		{
			return false;
		}

		// With no rows, only Count_1 qualifies; Count_0 and the average kinds need at least one
		// row.
		if (formula.Rows().GetCount() == 0)
		{
			return formula.GetValueKind() == ChartKind.Count_1;
		}

		switch (formula.GetValueKind())
		{
			case ChartKind.Count_0:
			case ChartKind.Count_1:
			case ChartKind.Average__1:
			case ChartKind.Average__2:
			case ChartKind.Average__3:
			case ChartKind.Average__4:
			case ChartKind.Average__5:
			case ChartKind.Average__6:
			case ChartKind.Average__7:
			case ChartKind.Average__8:
			case ChartKind.Average__9:
			case ChartKind.Average__10:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Adds the numeric form of the cell value to the list and counts it.
	/// Returns false when the cell holds an error.
	/// </summary>
	internal static bool TryAddValue(System.Collections.ArrayList doubleValue, Cell3 item, ref int count)
	{
		switch (item.CurrentValueCategory())
		{
			case ValueKind5.Boolean:
				if (item.BoolValue())
				{
					doubleValue.Add(1.0d);
				}
				else
				{
					doubleValue.Add(0.0d);
				}
				count++;
				break;
			case ValueKind5.Number:
			case ValueKind5.DateTime:
				doubleValue.Add(item.NumericValue());
				count++;
				break;
			case ValueKind5.Error:
				return false;
			// Empty cells are counted but add no value, so count can exceed the list length.
			// Errors return before counting.
			case ValueKind5.Empty:
				count++;
				break;
		}

		return true;
	}

	/// <summary>
	/// Collects the numeric values of one field over the given data rows.
	/// </summary>
	internal static ArrayList CollectFieldValues(
		ArrayList arrayList,
		bool fIdManChg,
		CellRecord9 arrayDimensions,
		bool[] columns,
		CodeKind fileVersion,
		Workbook4 cacheFields,
		int cacheFieldsCount,
		Segment arrayFormat,
		out int columnsCount,
		out bool isDateTypeExist)
	{
		columnsCount = 0;
		isDateTypeExist = false;

		int arrayColumnsCount = arrayDimensions.GetFieldIndex();
		ArrayList columnValues = new ArrayList();

		// An out-of-range field index yields an empty list with columnsCount left at 0.
		if (arrayColumnsCount < 0 || arrayColumnsCount >= columns.Length)
		{
			return columnValues;
		}

		if (columns[arrayColumnsCount])
		{
			CacheDefinition cacheField = (CacheDefinition)cacheFields.Fields[arrayColumnsCount];
			ArrayList sharedItems = cacheField.SharedItems;
			if (sharedItems == null || sharedItems.Count == 0)
			{
				columnsCount = 0;
				return columnValues;
			}

			foreach (DataRow item in arrayList)
			{
				// Rows flagged as excluded are skipped only when fIdManChg is set.
				if (fIdManChg && item.IsExcluded)
				{
					continue;
				}

				object index = item.Values[arrayColumnsCount];
				if (index == null)
				{
					continue;
				}

				// In this branch the row holds a boxed int index into the shared items, not the
				// value itself.
				int itemIndex = (int)index;
				if (itemIndex >= sharedItems.Count)
				{
					continue;
				}

				object val = ((CacheValue)sharedItems[itemIndex]).Value;
				if (val != null)
				{
					AddFieldValue(columnValues, val, fileVersion, ref columnsCount, ref isDateTypeExist);
				}
			}

			return columnValues;
		}

		foreach (DataRow item in arrayList)
		{
			if (fIdManChg && item.IsExcluded)
			{
				continue;
			}

			object val = item.Values[arrayColumnsCount];
			if (val != null)
			{
				AddFieldValue(columnValues, val, fileVersion, ref columnsCount, ref isDateTypeExist);
			}
		}

		return columnValues;
	}

	private static void AddFieldValue(ArrayList columnValues, object val, CodeKind fileVersion, ref int columnsCount, ref bool isDateTypeExist)
	{
		// Count mode counts every non-null value and collects nothing.
		if (fileVersion == CodeKind.Count)
		{
			columnsCount++;
			return;
		}

		if (fileVersion == CodeKind.CountNumbers)
		{
			// CountNumbers counts only int and double; DateTime values are not counted here.
			if (val is int || val is double)
			{
				columnsCount++;
			}
			return;
		}

		if (!(val is double))
		{
			if (!(val is int))
			{
				if (val is System.DateTime)
				{
					columnValues.Add(DateConverter3.ToSerialNumber((System.DateTime)val, false));
					columnsCount += 1;
					return;
				}
				// Any other type is neither collected nor counted; it only sets the flag.
				isDateTypeExist = true;
				return;
			}
			// A boxed int must be unboxed as int before widening, so 3 is added as 3.0.
			columnValues.Add((double)(int)val);
			columnsCount++;
			return;
		}
		columnValues.Add(val);
		columnsCount++;
	}
}
