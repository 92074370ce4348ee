/*
 * Lays out a date-based category axis. WriteRowGroups converts the category items to integer day
 * serials, or falls back to numbered default labels when they cannot be converted. It writes those
 * serials onto every series point and, when the axis's flags ask for it, derives the axis bounds
 * and base unit from the sorted serials. It then lays out the labels and fills the tick list by
 * stepping from the minimum by the axis interval. ConvertToInt marks a failed conversion with
 * -10000. ValidateArguments throws ArgumentException when the axis's min, max or interval settings
 * do not fit together.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

internal partial struct AxisLabelLayout
{
	private static void WriteRowGroups(RenderContext2 context, AxisScale axis, Rectangle bounds, TokenKind kind, SeriesCollection2 seriesCollection, bool isVertical)
	{
		ChartModel model = axis.arvd();
		ArrayList tickValues = axis.arui;
		ArrayList items;
		if ((int)axis.arve() != 0)
		{
			items = model.alfb().owo();
		}
		else
		{
			items = model.alfb().owm();
		}
		// Category items beyond the largest group size in the series collection are dropped from
		// the end, so there are never more items than points in the biggest group.
		int maxCount = LargestGroupSize(seriesCollection.owu());
		bool useDefaults = false;
		if (items.Count == 0)
		{
			useDefaults = true;
		}
		ArrayList values = new ArrayList();
		if (items.Count > 0)
		{
			while (items.Count > maxCount)
			{
				items.RemoveAt(items.Count - 1);
			}
			for (int i = 0; i < items.Count; i++)
			{
				ChildNode node = (ChildNode)items[i];
				if (node.__n5feceb66ffc86f38d952786c() != null && node.__n5feceb66ffc86f38d952786c().ToString().Equals(RecordTableEnumerator.b("", 9)))
				{
					// The item is removed in place, and i is stepped back so the next item, now at
					// the same index, is not skipped.
					items.RemoveAt(i);
					i--;
					continue;
				}
				int serial = ConvertToInt(node.__n5feceb66ffc86f38d952786c(), axis.arvd().__n7a61b53701befdae0eeeffae());
				// ConvertToInt returns -10000 for null or unparsable values, so any negative
				// result counts as a failed conversion.
				if (serial >= 0)
				{
					values.Add(serial);
					continue;
				}
				// A failed item whose __n4b227777d4dd1fc61c6f884f flag is set is kept but adds no
				// value. Any other failure abandons the real items entirely and switches to
				// default labels.
				if (!node.__n4b227777d4dd1fc61c6f884f())
				{
					useDefaults = true;
					values.Clear();
					items.Clear();
					break;
				}
			}
		}
		if (useDefaults)
		{
			string caption;
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Days)
			{
				caption = RecordTableEnumerator.b("", 9);
			}
			else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months)
			{
				caption = RecordTableEnumerator.b("", 9);
			}
			else
			{
				caption = RecordTableEnumerator.b("", 9);
			}
			// Default labels are numbered 1 to maxCount and all share one caption chosen by the
			// axis base unit. With maxCount 3, the values are 1, 2 and 3.
			for (int index = 1; index <= maxCount; index++)
			{
				LabelItem label = new LabelItem(null, index);
				label.__n6b86b273ff34fce19d6b804e(false);
				label.__n5feceb66ffc86f38d952786c(caption);
				items.Add(label);
				values.Add(index);
			}
		}
		for (int i = 0; i < seriesCollection.Count; i++)
		{
			DataSeries series = seriesCollection.own(i);
			for (int j = 0; j < items.Count; j++)
			{
				// Point j of each series takes the serial of category item j, so the points line
				// up with the surviving items by position.
				DataPoint2 point = series.agxm().hju(j);
				if (point != null)
				{
					LabelItem label = (LabelItem)items[j];
					int serial = ConvertToInt(label.__n5feceb66ffc86f38d952786c(), axis.arvd().__n7a61b53701befdae0eeeffae());
					point.__n6b86b273ff34fce19d6b804e((double)serial);
				}
			}
		}
		ArrayList sorted = new ArrayList();
		sorted.AddRange(values);
		// Sorting a copy makes sorted[0] the smallest serial and the last entry the largest, which
		// the bound updates below rely on.
		sorted.Sort();
		if (axis.__n59e19706d51d39f66711c265())
		{
			axis.arve((double)LabelLayout2.ResolveDatePeriodStart(axis.__nd4735e3a265e16eee03f5971(), (int)sorted[sorted.Count - 1], model.__n7a61b53701befdae0eeeffae()));
		}
		if (axis.__n670671cd97404156226e5079())
		{
			axis.__nef2d127de37b942baad06145((double)LabelLayout2.ResolveDatePeriodStart(axis.__nd4735e3a265e16eee03f5971(), (int)sorted[0], model.__n7a61b53701befdae0eeeffae()));
		}
		if (axis.__n4a44dc15364204a80fe80e90())
		{
			AxisScale2 unit = GetPeriodUnit(sorted, model.__n7a61b53701befdae0eeeffae());
			axis.__n6b86b273ff34fce19d6b804e(unit);
		}
		LayoutAxisLabels(context, axis, bounds, kind, isVertical, useDefaults);
		// Ticks start at the minimum, and each step adds the axis interval until the maximum is
		// passed. For example, if each step adds 7 days, a min of 100 and a max of 120 give ticks
		// 100, 107 and 114.
		int min = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		int max = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int current = min;
		tickValues.Clear();
		tickValues.Add(min);
		current = LabelLayout2.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), current, model.__n7a61b53701befdae0eeeffae());
		while (max - current >= 0)
		{
			tickValues.Add(current);
			current = LabelLayout2.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), current, model.__n7a61b53701befdae0eeeffae());
		}
	}

	/// <summary>
	/// Looks only at adjacent pairs, so the serials are expected in ascending order. With fewer
	/// than two serials the result stays Years. Any gap under 28 days gives Days, and once Days is
	/// set Months can no longer replace it. For serials 1, 32 and 400, the 31-day gap gives Months,
	/// and the 368-day gap changes nothing.
	/// </summary>
	private static AxisScale2 GetPeriodUnit(IList serials, bool use1904)
	{
		AxisScale2 result = AxisScale2.Years;
		int days = 28;
		for (int i = 0; i < serials.Count - 1; i++)
		{
			DateTime dateTime = LabelLayout2.SerialToDate((double)(int)serials[i], use1904);
			DateTime t = LabelLayout2.SerialToDate((double)(int)serials[i + 1], use1904);
			if (dateTime.AddDays(days) > t)
			{
				result = AxisScale2.Days;
			}
			else if (dateTime.AddYears(1) > t && result == AxisScale2.Years)
			{
				result = AxisScale2.Months;
			}
		}
		return result;
	}

	internal static int ConvertToInt(object value, bool use1904)
	{
		int invalid = -10000;
		if (value == null)
		{
			return invalid;
		}
		// Boolean, Int32 and Double values go through Convert.ToInt32, so true gives 1 and doubles
		// are rounded. DateTime values become day serials under the 1904 setting. Every other type
		// is parsed, falling back to -10000.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		default:
			return ShapeGeometry2.ParseIntOrDefault(value, invalid);
		case TypeCode.Boolean:
		case TypeCode.Int32:
		case TypeCode.Double:
			return Convert.ToInt32(value);
		case TypeCode.DateTime:
		{
			DateTime dateTime = Convert.ToDateTime(value);
			return LabelLayout2.DateToSerialDay(dateTime, use1904);
		}
		}
	}

	private static void ValidateArguments(AxisScale axis)
	{
		// The minimum is checked only when its flag is off. It must not be negative, and it must
		// not exceed the maximum unless the maximum's flag is set.
		if (!axis.__n670671cd97404156226e5079())
		{
			if (axis.__nf5ca38f748a1d6eaf726b8a4() < 0d)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (!axis.__n59e19706d51d39f66711c265() && axis.__nf5ca38f748a1d6eaf726b8a4() > axis.__nb17ef6d19c7a5b1ee83b907c())
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
		}
		if (!axis.__n59e19706d51d39f66711c265() && axis.__nb17ef6d19c7a5b1ee83b907c() < 0d)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
		// If an interval count is positive and its unit is not below the base unit, the matching
		// flag is cleared.
		if (axis.__n8527a891e224136950ff32ca() > 0d && axis.__ne629fa6598d732768f7c726b() >= axis.__nd4735e3a265e16eee03f5971())
		{
			axis.__n6b86b273ff34fce19d6b804e(false);
		}
		if (axis.__n4ec9599fc203d176a301536c() > 0d && axis.__n9400f1b21cb527d7fa3d3eab() >= axis.__nd4735e3a265e16eee03f5971())
		{
			axis.__n19581e27de7ced00ff1ce50b(false);
		}
		// When its flag is off, each interval needs a positive count and a unit no finer than the
		// base unit. For example, a Years base does not allow a Days or Months interval.
		if (!axis.__n35135aaa6cc23891b40cb3f3())
		{
			if (axis.__n8527a891e224136950ff32ca() <= 0d)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months && axis.__ne629fa6598d732768f7c726b() == AxisScale2.Days)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Years && (axis.__ne629fa6598d732768f7c726b() == AxisScale2.Days || axis.__ne629fa6598d732768f7c726b() == AxisScale2.Months))
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
		}
		if (!axis.__n624b60c58c9d8bfb6ff1886c())
		{
			if (axis.__n4ec9599fc203d176a301536c() <= 0d)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months && axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Days)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Years && (axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Days || axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Months))
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
		}
		// Both intervals are stepped once from serial 1. The first interval must reach at least as
		// far as the second, or the settings are rejected.
		if (!axis.__n35135aaa6cc23891b40cb3f3() && !axis.__n624b60c58c9d8bfb6ff1886c() && LabelLayout2.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), 1, axis.arvd().__n7a61b53701befdae0eeeffae()) < LabelLayout2.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), 1, axis.arvd().__n7a61b53701befdae0eeeffae()))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
	}
}
