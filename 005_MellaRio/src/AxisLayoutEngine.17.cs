/*
 * Decides whether a chart axis should be treated as a date axis and, if so, lays it out by date
 * serials. ScanRangeRows and HasMatchingRow pick the primary or alternate item list from the
 * axis's series data cache by axis group, and they reject any axis whose cache has ranges.
 * ApplyCellFilter and IsWildcardText check the first cell's number format and the value types.
 * ProcessWorksheetRange turns category cells into integer serials through ConvertToInt, or numbers
 * them 1..n when that fails. It then writes each serial into the points, fixes the automatic
 * minimum, maximum and base unit, calls LayoutPage and rebuilds the tick list.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AxisLayoutEngine
{
	private static bool ScanRangeRows(ChartAxis axis)
	{
		// Any non-Automatic mode skips the scan: Hidden answers true and every other mode answers
		// false.
		if (axis.GetStorageMode() != StorageMode.Automatic)
		{
			return axis.GetStorageMode() == StorageMode.Hidden;
		}

		SeriesSource source = axis.GetSeriesSource();
		ArrayList items;
		ArrayList[] ranges;
		// A non-zero axis group reads the alternate lists, so both axis groups keep separate
		// category data.
		if (axis.GetAxisGroup() != 0)
		{
			items = source.GetDataCache().GetAlternateItems();
			ranges = source.GetDataCache().GetAlternateRanges();
		}
		else
		{
			items = source.GetDataCache().GetItems();
			ranges = source.GetDataCache().GetRanges();
		}

		if (ranges != null)
		{
			return false;
		}
		if (items.Count <= 0)
		{
			return false;
		}

		CellValue4 first = (CellValue4)items[0];
		if (!first.HasNumberFormat())
		{
			return false;
		}
		// The first item only supplies the format test; the value loop below starts at index 1, so
		// its value is never type-checked.
		if (!IsWildcardText(first.GetNumberFormat()))
		{
			return false;
		}

		// noneChecked stays true when every item after the first is hidden, or there is only one
		// item, and the method then returns false.
		bool allValid = true;
		bool noneChecked = true;
		for (int i = 1; i < items.Count; i++)
		{
			CellValue4 item = (CellValue4)items[i];
			if (item.IsHidden())
			{
				continue;
			}

			object value = item.GetValue();
			bool isBlank = value == null || value.Equals("");
			noneChecked = false;
			if (isBlank)
			{
				allValid = false;
				break;
			}

			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			// Only these four runtime types count as date-compatible values; strings, other
			// integer widths and decimals fail the scan.
			bool supported = typeCode == TypeCode.Boolean
				|| typeCode == TypeCode.Int32
				|| typeCode == TypeCode.Double
				|| typeCode == TypeCode.DateTime;
			if (!supported)
			{
				allValid = false;
				break;
			}
		}

		if (!allValid)
		{
			return false;
		}
		return !noneChecked;
	}

	private static bool IsWildcardText(string text)
	{
		int key = 12;
		if (text == null)
		{
			return false;
		}

		// The text is lowercased before each substring test. Some lookups return true as soon as
		// they match, one must match to go on, and two must not match.
		text = text.ToLower();
		if (text.IndexOf(RecordTableEnumerator.GetString("", key)) != -1)
		{
			return true;
		}
		if (text.IndexOf(RecordTableEnumerator.GetString("", key)) != -1)
		{
			return true;
		}
		if (text.IndexOf(RecordTableEnumerator.GetString("", key)) == -1)
		{
			return false;
		}
		if (text.IndexOf(RecordTableEnumerator.GetString("", key)) != -1)
		{
			return false;
		}
		if (text.IndexOf(RecordTableEnumerator.GetString("", key)) != -1)
		{
			return false;
		}
		return true;
	}

	private static bool HasMatchingRow(ChartAxis axis)
	{
		// Shown returns false outright. Automatic returns the filter result. Any other mode also
		// returns true when the item list is empty, which ApplyCellFilter alone reports as false.
		if (axis.GetStorageMode() == StorageMode.Shown)
		{
			return false;
		}

		SeriesSource source = axis.GetSeriesSource();
		ArrayList items;
		ArrayList[] ranges;
		if (axis.GetAxisGroup() != 0)
		{
			items = source.GetDataCache().GetAlternateItems();
			ranges = source.GetDataCache().GetAlternateRanges();
		}
		else
		{
			items = source.GetDataCache().GetItems();
			ranges = source.GetDataCache().GetRanges();
		}

		if (ranges != null)
		{
			return false;
		}

		bool matches = ApplyCellFilter(items, axis.GetStorageMode());
		if (axis.GetStorageMode() == StorageMode.Automatic)
		{
			return matches;
		}
		if (matches)
		{
			return true;
		}
		return items.Count <= 0;
	}

	private static bool ApplyCellFilter(ArrayList cells, StorageMode mode)
	{
		int key = 7;
		if (cells.Count <= 0)
		{
			return false;
		}

		CellValue4 first = (CellValue4)cells[0];
		bool dateFormatted = first.HasNumberFormat() && IsWildcardText(first.GetNumberFormat());
		// With Hidden mode the format test is waived, so only the value types decide.
		if (!dateFormatted && mode != StorageMode.Hidden)
		{
			return false;
		}

		// result starts true, so a list whose cells are all hidden or skipped passes, unlike
		// ScanRangeRows.
		bool result = true;
		for (int i = 0; i < cells.Count; i++)
		{
			CellValue4 cell = (CellValue4)cells[i];
			if (cell.IsHidden())
			{
				continue;
			}

			object value = cell.GetValue();
			// Visible cells whose text equals the looked-up string are skipped rather than failing
			// the check.
			if (value != null && value.ToString().Equals(RecordTableEnumerator.GetString("", key)))
			{
				continue;
			}

			bool isBlank = value == null || value.Equals("");
			if (isBlank)
			{
				result = false;
				break;
			}

			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			bool supported = typeCode == TypeCode.Boolean
				|| typeCode == TypeCode.Int32
				|| typeCode == TypeCode.Double
				|| typeCode == TypeCode.DateTime;
			if (!supported)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private static bool IsSupportedOperator(TokenKind kind)
	{
		switch (kind)
		{
			// True exactly for the six line variants, with or without markers and stacking.
			case TokenKind.Line:
			case TokenKind.LineStacked:
			case TokenKind.LineStacked100:
			case TokenKind.LineMarkers:
			case TokenKind.LineMarkersStacked:
			case TokenKind.LineMarkersStacked100:
				return true;
			default:
				return false;
		}
	}

	private static void ProcessWorksheetRange(RenderContext2 context, ChartAxis axis, Rectangle bounds, TokenKind kind, ChartSeriesCollection seriesList, bool flag)
	{
		int key = 10;
		SeriesSource source = axis.GetSeriesSource();
		ArrayList ticks = axis.TickValues;
		ArrayList cells;
		if (axis.GetAxisGroup() != 0)
		{
			cells = source.GetDataCache().GetAlternateItems();
		}
		else
		{
			cells = source.GetDataCache().GetItems();
		}

		int maxCount = GetMaxPointCount((IList)seriesList.GetPointCounts());
		bool generated = false;
		if (cells.Count == 0)
		{
			generated = true;
		}

		ArrayList serials = new ArrayList();
		// This trims the cached list itself, not a copy, to the largest point count among the
		// series.
		if (cells.Count > 0 && maxCount < cells.Count)
		{
			cells.RemoveRange(maxCount, cells.Count - maxCount);
		}

		// The loop walks a clone because a failure clears cells partway through.
		ArrayList snapshot = (ArrayList)cells.Clone();
		for (int i = 0; i < snapshot.Count; i++)
		{
			CellValue4 cell = (CellValue4)snapshot[i];
			int serial = ConvertToInt(cell.GetValue(), axis.GetSeriesSource().IsDate1904());
			// ConvertToInt's fallback of -10000 is negative, so any negative serial means the
			// value could not be converted. A visible cell that fails then discards all serials,
			// and category numbering is generated instead.
			if (serial >= 0)
			{
				serials.Add(serial);
				continue;
			}
			if (cell.IsHidden())
			{
				continue;
			}
			generated = true;
			serials.Clear();
			cells.Clear();
			break;
		}

		if (generated)
		{
			string format;
			if (axis.GetBaseUnit() == LegendPosition.Days)
			{
				format = RecordTableEnumerator.GetString("", key);
			}
			else if (axis.GetBaseUnit() == LegendPosition.Months)
			{
				format = RecordTableEnumerator.GetString("", key);
			}
			else
			{
				format = RecordTableEnumerator.GetString("", key);
			}

			for (int index = 1; index <= maxCount; index++)
			{
				CellValue4 cell = new CellValue4(null, (object)index);
				cell.SetHidden(false);
				cell.SetNumberFormat(format);
				cells.Add(cell);
				serials.Add(index);
			}
		}

		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeries series = seriesList.GetSeries(seriesIndex);
			// Each point's Top gets the serial of the category cell at the same index; series
			// without a point there are skipped.
			for (int pointIndex = 0; pointIndex < cells.Count; pointIndex++)
			{
				ChartElement2 point = series.GetDataPoints().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				CellValue4 cell = (CellValue4)cells[pointIndex];
				int serial = ConvertToInt(cell.GetValue(), axis.GetSeriesSource().IsDate1904());
				point.SetTop((double)serial);
			}
		}

		// Sorting lets the last and first entries give the automatic maximum and minimum, each
		// aligned to the base unit by AlignDate.
		ArrayList sorted = new ArrayList();
		sorted.AddRange(serials);
		sorted.Sort();

		if (axis.IsMaximumAuto())
		{
			axis.SetMaximum((double)ValueFormatter.AlignDate(axis.GetBaseUnit(), (int)sorted[sorted.Count - 1], source.IsDate1904()));
		}
		if (axis.IsMinimumAuto())
		{
			axis.SetMinimum((double)ValueFormatter.AlignDate(axis.GetBaseUnit(), (int)sorted[0], source.IsDate1904()));
		}
		// The base unit is derived from the same sorted serials, so it reflects gaps between
		// neighbouring dates.
		if (axis.IsBaseUnitAuto())
		{
			LegendPosition unit = GetDateGroupStep((IList)sorted, source.IsDate1904());
			axis.SetBaseUnit(unit);
		}

		// LayoutPage runs before the ticks are built, so they use the minimum, maximum and major
		// unit as they stand after it.
		LayoutPage(context, axis, bounds, kind, flag, generated);

		int minimum = (int)axis.GetMinimum();
		int maximum = (int)axis.GetMaximum();
		int current = minimum;
		ticks.Clear();
		ticks.Add(minimum);
		// Ticks start at the minimum and advance by AddDateInterval while they do not pass the
		// maximum. If each step added 10, a range of 100 to 130 would give 100, 110, 120, 130.
		current = ValueFormatter.AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), current, source.IsDate1904());
		while (maximum - current >= 0)
		{
			ticks.Add(current);
			current = ValueFormatter.AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitType(), (int)axis.GetMajorUnit(), current, source.IsDate1904());
		}
	}

	private static LegendPosition GetDateGroupStep(IList serials, bool date1904)
	{
		// The step starts at Years. Any neighbouring gap under 28 days sets Days, and a gap under
		// one year sets Months only while the step is still Years, so Days is never lowered. For
		// example, Jan 1, Feb 15 and Feb 20 give Months for the 45-day gap, then Days for the
		// 5-day gap.
		LegendPosition step = LegendPosition.Years;
		int dayLimit = 28;
		for (int i = 0; i < serials.Count - 1; i++)
		{
			DateTime current = ValueFormatter.FromSerialDate((double)(int)serials[i], date1904);
			DateTime next = ValueFormatter.FromSerialDate((double)(int)serials[i + 1], date1904);
			if (current.AddDays((double)dayLimit) > next)
			{
				step = LegendPosition.Days;
			}
			else if (current.AddYears(1) > next && step == LegendPosition.Years)
			{
				step = LegendPosition.Months;
			}
		}
		return step;
	}

	internal static int ConvertToInt(object value, bool date1904)
	{
		int fallback = -10000;
		if (value == null)
		{
			return fallback;
		}

		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
			case TypeCode.Int32:
			case TypeCode.Double:
				// Convert.ToInt32 maps true to 1 and rounds doubles to the nearest even integer on
				// ties, so 3.7 gives 4 and 2.5 gives 2.
				return Convert.ToInt32(value);
			case TypeCode.DateTime:
				DateTime date = Convert.ToDateTime(value);
				// DateTime values become serial day numbers, counted from the 1904 or the 1900
				// base as the flag says.
				return ValueFormatter.ToSerialDate(date, date1904);
			default:
				return ChartRenderer.ParseIntOrDefault(value, fallback);
		}
	}
}
