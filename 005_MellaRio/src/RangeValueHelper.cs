/*
 * Classifies name records by layout, dimension count and value count, and gathers numeric values
 * from cells and pivot cache rows for aggregate functions. The record checks only read the record.
 * AppendArgumentValue and CollectSourceValues build an ArrayList of doubles and keep a running
 * count, so callers can tell values actually added apart from entries that were counted.
 */
using System;
using System.Collections;

internal class RangeValueHelper
{
	/// <summary>
	/// The unsigned subtraction trick is true only for layout values 2 through 11; lower values
	/// wrap to large unsigned numbers and fail the test.
	/// </summary>
	internal static bool IsValueNode(NameRecord record)
	{
		ReportLayout2 layout = record.GetLayout();
		if ((uint)(layout - 2) <= 9u)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Requires a layout of 2 through 11 and at most one dimension. One dimension must be the
	/// primary dimension, compared by reference, and hold more than one value; no dimensions allows
	/// at most one value.
	/// </summary>
	internal static bool IsSimpleArrayArgument(NameRecord record)
	{
		ReportLayout2 layout = record.GetLayout();
		if ((uint)(layout - 2) > 9u)
		{
			return false;
		}
		if (record.GetDimensions().GetCount() > 1)
		{
			return false;
		}
		if (record.GetDimensions().GetCount() == 1)
		{
			if (record.GetValues().GetCount() <= 1 || (object)record.GetDimensions().GetItem(0) != (object)record.GetPrimaryDimension())
			{
				return false;
			}
		}
		else if (record.GetValues().GetCount() > 1)
		{
			return false;
		}
		return true;
	}

	internal static bool IsSingleValueOperand(NameRecord record)
	{
		if (record.GetValues().GetCount() != 1)
		{
			return false;
		}
		if (record.GetDimensions().GetCount() == 0)
		{
			return record.GetLayout() == ReportLayout2.Scalar;
		}
		ReportLayout2 layout = record.GetLayout();
		// Passes layouts 0, 1 and 12 through 21; everything else is rejected.
		if ((uint)layout > 1u && (uint)(layout - 12) > 9u)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns false only for an error cell, so the caller can stop. Blank cells raise count
	/// without adding a value, and unlisted types are ignored.
	/// </summary>
	internal static bool AppendArgumentValue(ArrayList values, Cell cell, ref int count)
	{
		switch (cell.GetValueType())
		{
		case CellValueType.Boolean:
			values.Add((cell.GetBoolValue() ? 1.0 : 0.0));
			count++;
			break;
		case CellValueType.Error:
			return false;
		case CellValueType.Number:
		case CellValueType.DateTime:
			values.Add(cell.GetDoubleValue());
			count++;
			break;
		case CellValueType.Blank:
			count++;
			break;
		}
		return true;
	}

	/// <summary>
	/// If the field index falls outside sharedItemFlags, an empty list comes back with count zero.
	/// </summary>
	internal static ArrayList CollectSourceValues(ArrayList rows, bool skipExcluded, PivotField2 field, bool[] sharedItemFlags, DisplayMode3 function, PivotTableCache cache, int dataIndex, EvaluationContext2 context, out int count, out bool hasNonNumeric)
	{
		count = 0;
		hasNonNumeric = false;
		int fieldIndex = field.get_ItemIndex();
		ArrayList values = new ArrayList();
		if (fieldIndex >= 0 && fieldIndex < sharedItemFlags.Length)
		{
			if (sharedItemFlags[fieldIndex])
			{
				// For fields with shared items, each row stores an index into the cache items, and
				// indexes past the end are skipped.
				ArrayList items = ((FieldCache)cache.fieldEntries[fieldIndex]).items;
				if (items != null && items.Count != 0)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						RowRecord row = (RowRecord)rows[i];
						if (skipExcluded && row.isExcluded)
						{
							continue;
						}
						object entry = row.values[fieldIndex];
						if (entry == null)
						{
							continue;
						}
						int itemIndex = (int)entry;
						if (itemIndex >= items.Count)
						{
							continue;
						}
						object value = ((CacheValue)items[itemIndex]).value;
						if (value == null)
						{
							continue;
						}
						switch (function)
						{
						// CountNumbers and Count only raise count and add nothing to the list;
						// Count takes any non-null value.
						case DisplayMode3.CountNumbers:
							if (!(value is int) && !(value is double))
							{
								continue;
							}
							count++;
							continue;
						case DisplayMode3.Count:
							break;
						// Rows holding 3, 2.5, a string and null give values [3.0, 2.5], count 2
						// and hasNonNumeric true.
						default:
							if (value is int)
							{
								values.Add((double)(int)value);
								count++;
								continue;
							}
							if (value is double)
							{
								values.Add(value);
								count++;
								continue;
							}
							if (value is DateTime)
							{
								values.Add(DateConverter.ToSerialDate((DateTime)value, false));
								count++;
								continue;
							}
							hasNonNumeric = true;
							continue;
						}
						count++;
					}
				}
				else
				{
					count = 0;
				}
			}
			else
			{
				// Without shared items, each row holds the value itself.
				for (int j = 0; j < rows.Count; j++)
				{
					if (skipExcluded && ((RowRecord)rows[j]).isExcluded)
					{
						continue;
					}
					object value = ((RowRecord)rows[j]).values[fieldIndex];
					if (value == null)
					{
						continue;
					}
					switch (function)
					{
					case DisplayMode3.CountNumbers:
						if (!(value is int) && !(value is double))
						{
							continue;
						}
						count++;
						continue;
					case DisplayMode3.Count:
						break;
					default:
						if (value is int)
						{
							values.Add((double)(int)value);
							count++;
							continue;
						}
						if (value is double)
						{
							values.Add(value);
							count++;
							continue;
						}
						if (value is DateTime)
						{
							values.Add(DateConverter.ToSerialDate((DateTime)value, false));
							count++;
							continue;
						}
						hasNonNumeric = true;
						continue;
					}
					count++;
				}
			}
			return values;
		}
		return values;
	}
}
