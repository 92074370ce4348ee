/*
 * Looks up a value along the first row of a table and returns the entry in the same column of a
 * requested row. EvaluateFunction checks the three or four arguments, resolves the table to an
 * array of rows, and works out exact or approximate mode. MatchValue then finds the column by the
 * lookup value's type, and MatchNumber handles numbers and dates. The result comes from the sheet
 * cell for range tables, or from the array otherwise.
 */
using System;

internal partial class FunctionEvaluator
{
	public FunctionEvaluator()
	{
	}

	internal static object EvaluateFunction(FormulaEvaluator3 evaluator, RecordNode node, Cell4 cell)
	{
		// Only three or four arguments are accepted: lookup value, table, row number and an
		// optional mode flag.
		if (node.Children == null || (node.Children.Count != 4 && node.Children.Count != 3))
		{
			throw new FormulaException(ErrorCode3.NoResult, $"{cell.uay().agqk().loo()} {cell.FormatPosition()}");
		}
		object lookupValue = evaluator.EvaluateOperand((RecordNode)node.Children[0], cell);
		if (lookupValue == null)
		{
			return ErrorValue.NotAvailable;
		}
		object table = null;
		RangeReference range = default(RangeReference);
		bool isRange = false;
		// The row number is checked before the table is evaluated, so a non-numeric row gives
		// Value even when the table argument is an error.
		object rowArgument = ValueConverter.amjs(evaluator.EvaluateOperand((RecordNode)node.Children[2], cell), evaluator.aarm.afok().zqz());
		if (!(rowArgument is double))
		{
			return ErrorValue.Value;
		}
		// The cast truncates and makes the row zero-based, so 2.7 becomes index 1, and 0.5 becomes
		// index -1 and is rejected.
		int rowIndex = (int)ValueConverter3.ToDouble(rowArgument) - 1;
		if (rowIndex < 0)
		{
			return ErrorValue.Value;
		}
		table = evaluator.EvaluateOperand((RecordNode)node.Children[1], cell);
		if (table == null || table is ErrorValue)
		{
			return table;
		}
		if (table is RangeReference)
		{
			range = (RangeReference)table;
			table = evaluator.ReadRangeValues(node, evaluator.aarm.afos().tdj(range.bbga), cell, range.bbgc.aeeq, range.bbgc.aeeq, range.bbgc.aees, range.bbgc.aeet);
			isRange = true;
			// A row index above aeer minus aeeq gives Reference. With aeeq 5 and aeer 9, row
			// numbers 1 to 5 pass and 6 fails.
			if (rowIndex > range.bbgc.aeer - range.bbgc.aeeq)
			{
				return ErrorValue.Reference;
			}
		}
		if (!(table is Array))
		{
			return ErrorValue.Reference;
		}
		// Mode stays approximate unless the fourth argument is false, the number zero, or a date
		// whose serial is zero. A string gives Value, and any other type leaves the default.
		bool approximate = true;
		if (node.Children.Count == 4)
		{
			object rangeLookup = evaluator.EvaluateOperand((RecordNode)node.Children[3], cell);
			if (rangeLookup is ErrorValue)
			{
				return rangeLookup;
			}
			TypeCode typeCode = Type.GetTypeCode(rangeLookup.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
				approximate = (bool)rangeLookup;
				break;
			case TypeCode.Double:
				if ((double)rangeLookup == 0.0)
				{
					approximate = false;
				}
				break;
			case TypeCode.DateTime:
				if (DateConverter.avgo((DateTime)rangeLookup, evaluator.aarm.afok().zqz()) == 0.0)
				{
					approximate = false;
				}
				break;
			case TypeCode.String:
				return ErrorValue.Value;
			}
		}
		int columnIndex = 0;
		object match = MatchValue(evaluator, lookupValue, table, approximate);
		if (!(match is double))
		{
			return match;
		}
		columnIndex = (int)ValueConverter3.ToDouble(match);
		if (isRange)
		{
			// Range tables are read directly from the sheet at the offset position, so a cell that
			// is missing gives null instead of an error.
			Cell4 target = evaluator.aarm.afos().tdj(range.bbga).loi().agqt(range.bbgc.aeeq + rowIndex, range.bbgc.aees + columnIndex);
			if (target != null)
			{
				return evaluator.ReadCell(target);
			}
			return null;
		}
		Array rows = (Array)table;
		if (rowIndex < rows.Length)
		{
			Array row = (Array)rows.GetValue(rowIndex);
			return row.GetValue(columnIndex);
		}
		return ErrorValue.Reference;
	}

	/// <summary>
	/// Returns the matched column index as a double, or an error value. Only the table's first row
	/// is searched.
	/// </summary>
	private static object MatchValue(FormulaEvaluator3 evaluator, object value, object table, bool approximate)
	{
		int found = -1;
		if (value is ErrorValue)
		{
			return value;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			bool flag = (bool)value;
			Array row = (Array)((Array)table).GetValue(0);
			for (int i = 0; i < row.Length; i++)
			{
				object item = row.GetValue(i);
				if (item is bool && flag == (bool)item)
				{
					return (double)i;
				}
			}
			return ErrorValue.NotAvailable;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return MatchNumber(evaluator, (double)value, (Array)table, approximate);
		case TypeCode.DateTime:
		{
			double serial = DateConverter.avgo((DateTime)value, evaluator.aarm.afok().zqz());
			return MatchNumber(evaluator, serial, (Array)table, approximate);
		}
		case TypeCode.String:
			break;
		default:
			return ErrorValue.Value;
		}
		string text = (string)value;
		text = text.ToUpper();
		Array cells = (Array)((Array)table).GetValue(0);
		for (int i = 0; i < cells.Length; i++)
		{
			object item = cells.GetValue(i);
			if (item == null)
			{
				continue;
			}
			string itemText = item.ToString().ToUpper();
			if (itemText == text)
			{
				return (double)i;
			}
			// In approximate mode the last item whose uppercased text appears inside the lookup
			// text is kept. For example, "APP" matches a lookup of "apples". An exact match
			// anywhere still returns at once.
			if (approximate && text.IndexOf(itemText) != -1)
			{
				found = i;
			}
		}
		if (!approximate || found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}

	private static object MatchNumber(FormulaEvaluator3 evaluator, double value, Array table, bool approximate)
	{
		if (!approximate)
		{
			Array row = (Array)table.GetValue(0);
			for (int i = 0; i < row.Length; i++)
			{
				object item = row.GetValue(i);
				if (item == null)
				{
					continue;
				}
				item = ValueConverter.amjs(item, evaluator.aarm.afok().zqz());
				// Comparing within double.Epsilon amounts to exact equality.
				if (item is double && Math.Abs(value - (double)item) < double.Epsilon)
				{
					return (double)i;
				}
			}
			return ErrorValue.NotAvailable;
		}
		int found = -1;
		Array cells = (Array)table.GetValue(0);
		int count = cells.Length;
		// Approximate search keeps the last numeric item below the value. For row [1,3,3,5] and
		// value 4, found moves to 0, then 1, then 2, and 5 is skipped, so the result is 2.
		for (int index = 0; index < count; index++)
		{
			object item = cells.GetValue(index);
			if (item == null)
			{
				continue;
			}
			item = ValueConverter.amjs(item, evaluator.aarm.afok().zqz());
			if (!(item is double))
			{
				continue;
			}
			double number = (double)item;
			if (Math.Abs(value - number) < double.Epsilon)
			{
				if (index == count - 1)
				{
					return (double)index;
				}
				found = index;
				// On an equal item the scan runs over the following equal items and returns the
				// last one. For row [1,3,3,5] and value 3, this gives 2.
				while (true)
				{
					index++;
					if (index == count)
					{
						return (double)found;
					}
					object next = cells.GetValue(index);
					// A null neighbour ends the run only once found reaches half the row length.
					// Before that it goes through the converter and is compared like any other
					// item.
					if (next == null && found >= count / 2)
					{
						return (double)found;
					}
					next = ValueConverter.amjs(next, evaluator.aarm.afok().zqz());
					if (!(next is double) || !(Math.Abs(value - (double)next) < double.Epsilon))
					{
						return (double)found;
					}
					found = index;
				}
			}
			if (number < value)
			{
				found = index;
			}
		}
		if (found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}
}
