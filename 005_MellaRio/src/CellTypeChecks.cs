/*
 * Checks which cell kind options.gcr() reports against the Headers and DataRecords counts, and
 * gathers cell or group item values into ArrayLists with counts. CollectValues handles one
 * CellValue8 per call. BuildColumnValues walks every group item for a single column and reads
 * either the value itself or an index into a pivot cache.
 */
using System;
using System.Collections;

internal class CellTypeChecks
{
	/// <summary>
	/// True for the ten kinds Average through Varp, which IsSpanningCell also checks; false for
	/// every other kind.
	/// </summary>
	internal static bool IsStringCell(FormatOptions options)
	{
		switch (options.gcr())
		{
			case CellKind2.Average:
			case CellKind2.Count:
			case CellKind2.CountNums:
			case CellKind2.Max:
			case CellKind2.Min:
			case CellKind2.StdDev:
			case CellKind2.StdDevp:
			case CellKind2.Sum:
			case CellKind2.Var:
			case CellKind2.Varp:
				return true;
			default:
				return false;
		}
	}

	internal static bool IsSpanningCell(FormatOptions options)
	{
		switch (options.gcr())
		{
			case CellKind2.Average:
			case CellKind2.Count:
			case CellKind2.CountNums:
			case CellKind2.Max:
			case CellKind2.Min:
			case CellKind2.StdDev:
			case CellKind2.StdDevp:
			case CellKind2.Sum:
			case CellKind2.Var:
			case CellKind2.Varp:
				// More than one header rules the cell out. With a header count other than 1, the
				// result is true when there is at most one data record. With exactly one header,
				// it needs two or more data records and the current cell address must be that same
				// header object. Example: 1 header and 3 records, where CurrentCellAddress() is
				// Headers().aqsu(0), gives true.
				if (options.Headers().aqsv() > 1)
				{
					return false;
				}
				if (options.Headers().aqsv() != 1)
				{
					return options.DataRecords().aqsv() <= 1;
				}
				if (options.DataRecords().aqsv() <= 1)
				{
					return false;
				}
				return object.ReferenceEquals(options.Headers().aqsu(0), options.CurrentCellAddress());
			default:
				return false;
		}
	}

	/// <summary>
	/// Needs exactly one data record. Without headers only Zeiger qualifies; with headers, any of
	/// the twelve listed kinds does.
	/// </summary>
	internal static bool HasSingleValue(FormatOptions options)
	{
		if (options.DataRecords().aqsv() != 1)
		{
			return false;
		}
		if (options.Headers().aqsv() == 0)
		{
			return options.gcr() == CellKind2.Zeiger;
		}
		switch (options.gcr())
		{
			case CellKind2.None:
			case CellKind2.Zeiger:
			case CellKind2.Difference:
			case CellKind2.PercentOf:
			case CellKind2.PercentDifference:
			case CellKind2.RunningTotal:
			case CellKind2.PercentOfRow:
			case CellKind2.PercentOfColumn:
			case CellKind2.PercentOfTotal:
			case CellKind2.Index:
			case CellKind2.PercentOfParentRow:
			case CellKind2.PercentOfParentColumn:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Booleans add 1.0 or 0.0, numbers add uba(), nulls raise count without adding a value, and
	/// errors are ignored. A string adds nothing and returns false; every other case returns true.
	/// </summary>
	internal static bool CollectValues(ArrayList values, CellValue8 value, ref int count)
	{
		switch (value.ValueKind())
		{
			case CellKind5.BoolConst:
			{
				double num = 0.0;
				if (value.ubc())
				{
					num = 1.0;
				}
				values.Add(num);
				count++;
				break;
			}
			case CellKind5.IntConst:
			case CellKind5.FloatConst:
				values.Add(value.uba());
				count++;
				break;
			case CellKind5.StrConst:
				return false;
			case CellKind5.ErrorConst:
				break;
			case CellKind5.NullConst:
				count++;
				break;
		}
		return true;
	}

	internal static ArrayList BuildColumnValues(ArrayList items, bool skipHidden, PivotField2 cell, bool[] cachedColumns, ColorIndex2 function, CellBlock2 block, int index, Record2 record, out int count, out bool hasOtherValues)
	{
		count = 0;
		hasOtherValues = false;
		// Column index into cachedColumns, block.amdq and each item's qlh. Out of range, the
		// result is an empty list with count 0.
		int num = cell.qnj();
		ArrayList arrayList = new ArrayList();
		if (num < 0 || num >= cachedColumns.Length)
		{
			return arrayList;
		}
		if (cachedColumns[num])
		{
			// For a cached column, qlh holds an index into the cache's items, not the value.
			PivotCache pivotCache = (PivotCache) block.amdq[num];
			ArrayList cacheItems = pivotCache.aqnj;
			if (cacheItems == null || cacheItems.Count == 0)
			{
				count = 0;
				return arrayList;
			}
			for (int i = 0; i < items.Count; i++)
			{
				GroupItem groupItem = (GroupItem) items[i];
				// Hidden items (qli) are skipped only when skipHidden is set.
				if (skipHidden && groupItem.qli)
				{
					continue;
				}
				if (groupItem.qlh[num] == null)
				{
					continue;
				}
				int cacheIndex = (int) groupItem.qlh[num];
				if (cacheIndex >= cacheItems.Count)
				{
					continue;
				}
				object obj = ((CacheItem) cacheItems[cacheIndex]).lvg;
				if (obj == null)
				{
					continue;
				}
				// Count counts every non-null value and CountNums only int or double, and both
				// leave the list empty. Other functions collect ints as double, doubles, and
				// DateTimes through avft.
				if (function == ColorIndex2.Count)
				{
					count++;
				}
				else if (function == ColorIndex2.CountNums)
				{
					if (obj is int || obj is double)
					{
						count++;
					}
				}
				else if (obj is int)
				{
					arrayList.Add((double) (int) obj);
					count++;
				}
				else if (obj is double)
				{
					arrayList.Add(obj);
					count++;
				}
				else if (obj is DateTime)
				{
					arrayList.Add(DateConverter.avft((DateTime) obj, false));
					count++;
				}
				else
				{
					// Any other type is neither added nor counted; only the flag records it.
					hasOtherValues = true;
				}
			}
			return arrayList;
		}
		// For an uncached column, qlh holds the value itself, handled as above.
		for (int n = 0; n < items.Count; n++)
		{
			GroupItem groupItem = (GroupItem) items[n];
			if (skipHidden && groupItem.qli)
			{
				continue;
			}
			object value = groupItem.qlh[num];
			if (value == null)
			{
				continue;
			}
			if (function == ColorIndex2.Count)
			{
				count++;
			}
			else if (function == ColorIndex2.CountNums)
			{
				if (value is int || value is double)
				{
					count++;
				}
			}
			else if (value is int)
			{
				arrayList.Add((double) (int) value);
				count++;
			}
			else if (value is double)
			{
				arrayList.Add(value);
				count++;
			}
			else if (value is DateTime)
			{
				arrayList.Add(DateConverter.avft((DateTime) value, false));
				count++;
			}
			else
			{
				hasOtherValues = true;
			}
		}
		return arrayList;
	}
}
