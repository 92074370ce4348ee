/*
 * Builds a date-style category axis: FillSheetRegion takes the category labels, turns them into
 * integer serials, stamps those serials onto each series' data points, and fills in any automatic
 * minimum, maximum and base unit before layout and tick generation. When the labels are missing or
 * contain a non-empty value that does not convert, it replaces them with generated labels numbered
 * 1 to the returned child count. GetDateGranularity picks the base unit from the gaps between
 * sorted serials, and ToIntValue does all value-to-serial conversion. ValidateCellValue checks the
 * fixed bounds and units of an axis and rejects bad combinations by throwing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLayout
{
	private static void FillSheetRegion(RenderContext render, AxisSettings axis, Rectangle bounds, TextStyle textStyle, SeriesCollection seriesCollection, bool fitToBounds)
	{
		LayoutContext context = axis.GetLayoutContext();
		ArrayList tickValues = axis.TickValues;
		ArrayList items;

		if (axis.GetOrientation() == 0)
			items = context.GetCategoryData().GetRowLabels();
		else
			items = context.GetCategoryData().GetColumnLabels();

		int maxCount = MaxChildCount(seriesCollection.GetSeriesList());
		bool rebuild = false;
		if (items.Count == 0)
			rebuild = true;

		ArrayList serials = new ArrayList();
		if (items.Count > 0)
		{
			// Labels beyond the count returned by MaxChildCount are dropped, so there is at most
			// one label per point index.
			while (items.Count > maxCount)
				items.RemoveAt(items.Count - 1);

			for (int i = 0; i < items.Count; i++)
			{
				RowItem item = (RowItem)items[i];
				// Labels whose value prints as an empty string are removed; decrementing i keeps
				// the next label from being skipped.
				if (item.GetValue() != null && item.GetValue().ToString().Equals(""))
				{
					items.RemoveAt(i);
					i--;
					continue;
				}

				// A negative result, such as the no-data value from ToIntValue, counts as not a
				// date; if the label is not empty, all collected labels are thrown away and
				// rebuilt.
				int serial = ToIntValue(item.GetValue(), axis.GetLayoutContext().Is1904Date());
				if (serial >= 0)
				{
					serials.Add(serial);
				}
				else if (!item.IsEmpty())
				{
					rebuild = true;
					serials.Clear();
					items.Clear();
					break;
				}
			}
		}

		if (rebuild)
		{
			string numberFormat;
			if (axis.GetBaseUnit() == AxisKind2.Days)
				numberFormat = "";
			else if (axis.GetBaseUnit() == AxisKind2.Months)
				numberFormat = "";
			else
				numberFormat = "";

			// The generated labels use serials 1 to maxCount, so with 4 points the serials are 1,
			// 2, 3 and 4.
			for (int r = 1; r <= maxCount; r++)
			{
				CategoryLabel label = new CategoryLabel(null, r);
				label.SetSourceLinked(false);
				label.SetNumberFormat(numberFormat);
				items.Add(label);
				serials.Add(r);
			}
		}

		for (int t = 0; t < seriesCollection.Count; t++)
		{
			DataSeries series = seriesCollection.GetSeries(t);
			for (int y = 0; y < items.Count; y++)
			{
				DataPoint point = series.GetPoints().GetPoint(y);
				if (point != null)
				{
					CategoryLabel label = (CategoryLabel)items[y];
					// Each point gets the serial of the label at its own index; points that are
					// missing for that index are skipped.
					int serial = ToIntValue(label.GetLabelValue(), axis.GetLayoutContext().Is1904Date());
					point.SetCategoryValue(serial);
				}
			}
		}

		// The serials are sorted in a copy, so the first and last entries give the automatic
		// minimum and maximum.
		ArrayList sorted = new ArrayList();
		sorted.AddRange(serials);
		sorted.Sort();

		if (axis.IsMaximumAuto())
			axis.SetMaximum(IndexMath.AlignToUnit(axis.GetBaseUnit(), (int)sorted[sorted.Count - 1], context.Is1904Date()));

		if (axis.IsMinimumAuto())
			axis.SetMinimum(IndexMath.AlignToUnit(axis.GetBaseUnit(), (int)sorted[0], context.Is1904Date()));

		if (axis.IsBaseUnitAuto())
		{
			AxisKind2 baseUnit = GetDateGranularity(sorted, context.Is1904Date());
			axis.SetBaseUnit(baseUnit);
		}

		// Layout runs only after the minimum, maximum and base unit are settled, and the ticks
		// below read the bounds that layout leaves behind.
		ComputeLayout(render, axis, bounds, textStyle, fitToBounds, rebuild);

		int minimum = (int)axis.GetMinimum();
		int maximum = (int)axis.GetMaximum();
		tickValues.Clear();
		tickValues.Add(minimum);

		// Ticks start at the minimum and step by the major unit; the maximum itself becomes a tick
		// only when a step lands exactly on it.
		int current = IndexMath.AddUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), minimum, context.Is1904Date());
		while (maximum - current >= 0)
		{
			tickValues.Add(current);
			current = IndexMath.AddUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), current, context.Is1904Date());
		}
	}

	/// <summary>
	/// Returns the finest gap between neighbours. Days, once set, is never replaced; an empty or
	/// single-entry list gives Years. For Jan 1 then Feb 1, Jan 1 plus 28 days falls before Feb 1
	/// but plus one year does not, so the result is Months.
	/// </summary>
	private static AxisKind2 GetDateGranularity(IList list, bool is1904date)
	{
		AxisKind2 granularity = AxisKind2.Years;
		const int c_minDaysInMonth = 28;

		for (int i = 0; i < list.Count - 1; ++i)
		{
			DateTime currDate = IndexMath.ToDateTime((int)list[i], is1904date);
			DateTime nextDate = IndexMath.ToDateTime((int)list[i + 1], is1904date);

			// Less than one month apart - days.
			if (currDate.AddDays(c_minDaysInMonth) > nextDate)
			{
				granularity = AxisKind2.Days;
			}
			// Less than one year apart - months, unless days were already found.
			else if (currDate.AddYears(1) > nextDate && granularity == AxisKind2.Years)
			{
				granularity = AxisKind2.Months;
			}
		}

		return granularity;
	}

	/// <summary>
	/// Returns -10000 for null or for values that cannot be read. Booleans, ints and doubles go
	/// through Convert.ToInt32, so true gives 1 and 2.5 rounds to 2; DateTime values become serial
	/// dates under the chosen date system.
	/// </summary>
	internal static int ToIntValue(object obj, bool is1904date)
	{
		const int c_noData = -10000;
		if (obj == null)
			return c_noData;

		TypeCode objType = Type.GetTypeCode(obj.GetType());

		switch (objType)
		{
			case TypeCode.Boolean:
			case TypeCode.Int32:
			case TypeCode.Double:
				return Convert.ToInt32(obj);

			case TypeCode.DateTime:
				{
					DateTime dt = Convert.ToDateTime(obj);
					return IndexMath.ToSerialDate(dt, is1904date);
				}
			case TypeCode.String:
			case TypeCode.Decimal:
			default:
				return RenderDefaults.ParseIntegerOrDefault(obj, c_noData);
		}
	}

	private static void ValidateCellValue(AxisSettings axis)
	{
		if (!axis.IsMinimumAuto())
		{
			if (axis.GetMinimum() < 0d)
				throw new ArgumentException("");

			if (!axis.IsMaximumAuto() && axis.GetMinimum() > axis.GetMaximum())
				throw new ArgumentException("");
		}

		if (!axis.IsMaximumAuto() && axis.GetMaximum() < 0d)
			throw new ArgumentException("");

		// A positive major or minor unit whose scale is not below the base unit is treated as set
		// by hand, which turns on the checks that follow.
		if (axis.GetMajorUnit() > 0d && axis.GetMajorUnitScale() >= axis.GetBaseUnit())
			axis.SetMajorUnitAuto(false);

		if (axis.GetMinorUnit() > 0d && axis.GetMinorUnitScale() >= axis.GetBaseUnit())
			axis.SetMinorUnitAuto(false);

		if (!axis.IsMajorUnitAuto())
		{
			if (axis.GetMajorUnit() <= 0d)
				throw new ArgumentException("");

			// A unit scale finer than the base unit is rejected, for example Days on a Months
			// axis.
			if (axis.GetBaseUnit() == AxisKind2.Months && axis.GetMajorUnitScale() == AxisKind2.Days)
				throw new ArgumentException("");

			if (axis.GetBaseUnit() == AxisKind2.Years
				&& (axis.GetMajorUnitScale() == AxisKind2.Days || axis.GetMajorUnitScale() == AxisKind2.Months))
				throw new ArgumentException("");
		}

		if (!axis.IsMinorUnitAuto())
		{
			if (axis.GetMinorUnit() <= 0d)
				throw new ArgumentException("");

			if (axis.GetBaseUnit() == AxisKind2.Months && axis.GetMinorUnitScale() == AxisKind2.Days)
				throw new ArgumentException("");

			if (axis.GetBaseUnit() == AxisKind2.Years
				&& (axis.GetMinorUnitScale() == AxisKind2.Days || axis.GetMinorUnitScale() == AxisKind2.Months))
				throw new ArgumentException("");
		}

		if (!axis.IsMajorUnitAuto() && !axis.IsMinorUnitAuto())
		{
			// Both spans are measured by adding each unit to serial 1, so units on different
			// scales can be compared. The major unit must span at least as far as the minor unit.
			int majorSpan = IndexMath.AddUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), 1, axis.GetLayoutContext().Is1904Date());
			int minorSpan = IndexMath.AddUnits(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), 1, axis.GetLayoutContext().Is1904Date());
			if (majorSpan < minorSpan)
				throw new ArgumentException("");
		}
	}
}
