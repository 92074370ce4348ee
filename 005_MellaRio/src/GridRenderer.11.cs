/*
 * Turns chart axis settings into layout numbers and label text. It gives a label step and the
 * label extents in pixels, decides how value labels line up against the axis, and formats tick
 * values as numbers or dates. It also does calendar arithmetic on serial day numbers in Days,
 * Months or Years units, through ToDateTime and ToSerialDay with the area's 1904 date flag.
 * LayoutCellText writes its results into the range's aqmg and aqmh fields, and FormatCellValue
 * relies on the date helpers. The rest work only on their arguments.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
	/// <summary>
	/// Gives the smallest step between labels that have text, counting empty labels as gaps.
	/// Category axes read one label list and flag, and other kinds read another; the list is
	/// fetched before oml or omm runs, and the flag is read after. The result is 1 when labels are
	/// disabled, when there is a single label, when any step is at most 1, or when only one label
	/// has text.
	/// </summary>
	private static int MeasureRowHeight(AxisRange range)
	{
		ChartArea area = range.aqnd();
		ArrayList labels;
		bool enabled;
		if (range.aqne() != CellKind4.Category)
		{
			labels = area.akaz().omk();
			area.akaz().oml();
			enabled = area.akaz().ome;
		}
		else
		{
			labels = area.akaz().omi();
			area.akaz().omm();
			enabled = area.akaz().omd;
		}
		if (!enabled)
		{
			return 1;
		}
		if (labels.Count == 1)
		{
			return 1;
		}

		// int.MaxValue means no step has been found yet.
		int smallestStep = int.MaxValue;
		float leadingGap = 0f;
		float innerGap = 0f;
		bool beforeFirstText = true;
		for (int index = 0; index < labels.Count; index++)
		{
			LabelItem label = (LabelItem)labels[index];
			if (label.__n5feceb66ffc86f38d952786c() == null || label.__n5feceb66ffc86f38d952786c().Equals(""))
			{
				if (beforeFirstText)
				{
					leadingGap++;
				}
				else
				{
					innerGap++;
				}
				continue;
			}
			if (beforeFirstText)
			{
				if (index == 0)
				{
					// If the very first label has text, there is no leading gap, so 100 is used in
					// its place and the inner gap decides the step.
					leadingGap = 100f;
				}
				if (!(leadingGap > 0f))
				{
					return 1;
				}
				beforeFirstText = false;
				continue;
			}
			// Both gaps collapse to min(leading, inner / 2), and innerGap keeps counting from that
			// value. For example, "A", "", "", "B" gives leading 100 and inner 2, so gap = 1 and
			// the step is adut(3).
			float gap = leadingGap < innerGap / 2f ? leadingGap : innerGap / 2f;
			innerGap = gap;
			leadingGap = innerGap;
			int step = MathHelper.adut(leadingGap + 1f + innerGap);
			if (step <= 1)
			{
				return 1;
			}
			if (step < smallestStep)
			{
				smallestStep = step;
			}
		}
		if (smallestStep == int.MaxValue)
		{
			return 1;
		}
		return smallestStep;
	}

	/// <summary>
	/// True when labels sit on cells: value or series axes, bubble or scatter series, or, failing
	/// those, the flag is off, the style angle is 0 and the series is not radar. A false first flag
	/// or an ItemKind.None item kind rules it out.
	/// </summary>
	internal static bool IsCellAligned(AxisRange range, DataSeries2 series)
	{
		if (!range.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
		{
			return false;
		}
		if (range.aqne() == CellKind4.Value || range.aqne() == CellKind4.Series)
		{
			return true;
		}
		if (series.afwe() == ElementKind2.Bubble || series.afwe() == ElementKind2.Scatter)
		{
			return true;
		}
		if (range.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (range.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0)
		{
			return false;
		}
		if (series.afwe() == ElementKind2.Radar || series.afwe() == ElementKind2.RadarFilled)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Never true together with IsCellAligned. It also needs a Category or Date axis, the flag set,
	/// a non-radar series, and a style angle that is nonzero and not ±90.
	/// </summary>
	internal static bool IsVerticallyAligned(AxisRange range, DataSeries2 series)
	{
		if (!range.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
		{
			return false;
		}
		if (IsCellAligned(range, series))
		{
			return false;
		}
		if (range.aqne() != CellKind4.Category && range.aqne() != CellKind4.Date)
		{
			return false;
		}
		if (!range.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (series.afwe() == ElementKind2.Radar || series.afwe() == ElementKind2.RadarFilled)
		{
			return false;
		}
		if (Math.Abs(range.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90)
		{
			return false;
		}
		if (range.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they may come from different items. An
	/// empty list gives 0 by 0.
	/// </summary>
	internal static Size MeasureTextBlock(RenderContext context, IList items, int angle, TextStyle2 style, SizeF bounds)
	{
		ChartArea area = style.aano().aqnd();
		// SizeF is a value type, so the 4-point widening reaches only this method's copy.
		bounds.Width += 4f;
		int maxWidth = 0;
		int maxHeight = 0;
		for (int index = 0; index < items.Count; index++)
		{
			LabelItem item = (LabelItem)items[index];
			string text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
			Size size = TextMeasurer2.afsj(context, text, angle, style.__n19581e27de7ced00ff1ce50b(), bounds, TextAlignment.Center, TextAlignment.Center);
			if (size.Width > maxWidth)
			{
				maxWidth = size.Width;
			}
			if (size.Height > maxHeight)
			{
				maxHeight = size.Height;
			}
		}
		return new Size(maxWidth, maxHeight);
	}

	/// <summary>
	/// Stores half the measured width (vertical) or height of the first and last tick labels in
	/// aqmg and aqmh. With one tick both come from it; with no ticks both are 0.
	/// </summary>
	internal static void LayoutCellText(RenderContext context, AxisRange range, DataSeries2 series, bool vertical)
	{
		if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
		{
			return;
		}
		ChartArea area = range.aqnd();
		DataPoint2 point = series.afvs().hgz(0);
		ElementKind2 kind = series.afwe();
		TextStyle2 style = range.__ne7f6c011776e8db7cd330b54();
		string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linkedFormat = point != null && point.__n4ec9599fc203d176a301536c();
		bool useSeriesFormat = false;
		// The series number format is used only when the style asks for it and the series has a
		// first point.
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSeriesFormat = true;
		}

		int firstHalf = 0;
		int lastHalf = 0;
		for (int index = 0; index < range.aqmi.Count; index++)
		{
			// Only the end ticks matter; for [0, 50, 100] only 0 and 100 are formatted.
			if (index != 0 && index != range.aqmi.Count - 1)
			{
				continue;
			}
			// Tick values are scaled by 10 to the integer part of the range's exponent.
			double value = (double)range.aqmi[index] * Math.Pow(10d, (int)range.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
			string text;
			if (!useSeriesFormat)
			{
				text = FormatCellValue(range, value);
			}
			else
			{
				if (ListBuilder.awyi(kind))
				{
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
				}
				text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, linkedFormat);
			}
			Size size = TextMeasurer2.afsj(range.aqnd().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), range.aqnd().akba().hhm.Size, TextAlignment.Center, TextAlignment.Center);
			if (index == 0)
			{
				firstHalf = vertical ? size.Width / 2 : size.Height / 2;
			}
			if (index == range.aqmi.Count - 1)
			{
				lastHalf = vertical ? size.Width / 2 : size.Height / 2;
			}
		}
		// When this flag is set the ends are swapped, so aqmg and aqmh follow the drawing order.
		if (range.__n2c624232cdd221771294dfbb())
		{
			int swap = firstHalf;
			firstHalf = lastHalf;
			lastHalf = swap;
		}
		range.aqmg = firstHalf;
		range.aqmh = lastHalf;
	}

	/// <summary>
	/// Converts in both directions using the 1904 flag, and casting to int drops any fraction of a
	/// day.
	/// </summary>
	internal static DateTime ToDateTime(double serialDay, bool date1904)
	{
		return MathHelper.aduq(serialDay, date1904);
	}

	internal static int ToSerialDay(DateTime date, bool date1904)
	{
		return (int)MathHelper.aduq(date, date1904);
	}

	internal static string FormatCellValue(AxisRange range, object value)
	{
		string format = range.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971();
		bool linkedFormat = range.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
		// Only Category or Date axes with Time orientation get date text; all others are formatted
		// as numbers with the style format.
		bool dateAxis = (range.aqne() == CellKind4.Category || range.aqne() == CellKind4.Date) && range.__n4e07408562bedb8b60ce05c1() == Orientation3.Time;
		if (!dateAxis)
		{
			return TextFormatter2.xfv(range.aqnd().__n3d914f9348c9cc0ff8a79716(), value, format, linkedFormat);
		}

		// Convert.ToInt32 rounds the value to a whole serial day first.
		DateTime date = ToDateTime((double)Convert.ToInt32(value), range.aqnd().__n7a61b53701befdae0eeeffae());
		if (format != "")
		{
			try
			{
				// A trial format: if DateTime rejects the style format, a format chosen by the
				// axis scale takes its place.
				date.ToString(format);
			}
			catch
			{
				if (range.__nd4735e3a265e16eee03f5971() == AxisScale.Days)
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
				}
				else if (range.__nd4735e3a265e16eee03f5971() == AxisScale.Months)
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
				}
				else
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
				}
			}
		}
		else if (range.__nd4735e3a265e16eee03f5971() == AxisScale.Days)
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		else if (range.__nd4735e3a265e16eee03f5971() == AxisScale.Months)
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		else
		{
			format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		return FormatHelper.advx(range.aqnd().__n3d914f9348c9cc0ff8a79716(), (object)date, format);
	}

	/// <summary>
	/// Days gives the raw serial difference. Months gives the calendar-month difference, ignoring
	/// the day, so day 31 to the next month's day 1 counts as 1. Years ignores both month and day.
	/// </summary>
	internal static int DateDifference(AxisScale scale, int endDay, int startDay, bool date1904)
	{
		DateTime end = ToDateTime((double)endDay, date1904);
		DateTime start = ToDateTime((double)startDay, date1904);
		if (scale == AxisScale.Days)
		{
			return endDay - startDay;
		}
		if (scale == AxisScale.Months)
		{
			return (end.Year - start.Year) * 12 + end.Month - start.Month;
		}
		return end.Year - start.Year;
	}

	/// <summary>
	/// Like DateDifference but counts a partial unit as whole. Months adds 1 when the end day of
	/// the month is later. Years checks the month first and looks at the day only when the end
	/// month is not later.
	/// </summary>
	internal static int DateDifferenceWithMonths(AxisScale scale, int endDay, int startDay, bool date1904)
	{
		DateTime end = ToDateTime((double)endDay, date1904);
		DateTime start = ToDateTime((double)startDay, date1904);
		int result;
		if (scale == AxisScale.Days)
		{
			result = endDay - startDay;
		}
		else if (scale == AxisScale.Months)
		{
			result = (end.Year - start.Year) * 12 + end.Month - start.Month;
			if (end.Day - start.Day > 0)
			{
				result++;
			}
		}
		else
		{
			result = end.Year - start.Year;
			if (end.Month - start.Month > 0)
			{
				result++;
			}
			else if (end.Day - start.Day > 0)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// A Days unit takes effect only with a Days base. With a Months base any unit other than
	/// Months adds years, and any other base always adds years. AddMonths clamps to the month's
	/// last day.
	/// </summary>
	internal static int AddDateInterval(AxisScale baseScale, AxisScale unit, int amount, int serialDay, bool date1904)
	{
		DateTime start = ToDateTime((double)serialDay, date1904);
		DateTime result;
		if (baseScale == AxisScale.Days)
		{
			if (unit == AxisScale.Days)
			{
				result = start.AddDays((double)amount);
			}
			else if (unit == AxisScale.Months)
			{
				result = start.AddMonths(amount);
			}
			else
			{
				result = start.AddYears(amount);
			}
		}
		else if (baseScale == AxisScale.Months)
		{
			if (unit == AxisScale.Months)
			{
				result = start.AddMonths(amount);
			}
			else
			{
				result = start.AddYears(amount);
			}
		}
		else
		{
			result = start.AddYears(amount);
		}
		return ToSerialDay(result, date1904);
	}

	/// <summary>
	/// Snaps to the first day of the month or year; Days returns the input unchanged.
	/// </summary>
	internal static int StartOfInterval(AxisScale scale, int serialDay, bool date1904)
	{
		if (scale == AxisScale.Days)
		{
			return serialDay;
		}
		if (scale == AxisScale.Months)
		{
			DateTime date = ToDateTime((double)serialDay, date1904);
			DateTime monthStart = new DateTime(date.Year, date.Month, 1);
			return ToSerialDay(monthStart, date1904);
		}
		DateTime value = ToDateTime((double)serialDay, date1904);
		DateTime yearStart = new DateTime(value.Year, 1, 1);
		return ToSerialDay(yearStart, date1904);
	}

	/// <summary>
	/// Counts leaves: a counter with a null or empty child list counts as 1, and a parent counts
	/// the sum of its children.
	/// </summary>
	internal static int SumNestedCounts(DepthCounter counter)
	{
		if (counter.__nef2d127de37b942baad06145() == null)
		{
			return 1;
		}
		if (counter.__nef2d127de37b942baad06145().Count == 0)
		{
			return 1;
		}
		int total = 0;
		for (int index = 0; index < counter.__nef2d127de37b942baad06145().Count; index++)
		{
			total += SumNestedCounts(counter.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(index));
		}
		return total;
	}

	/// <summary>
	/// Counts how many levels can be followed through the first child until the child list is null.
	/// </summary>
	private static int CountChildren(LabelItem item)
	{
		int depth = 0;
		while (item.__nef2d127de37b942baad06145() != null)
		{
			depth++;
			item = (LabelItem)(object)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
		}
		return depth;
	}
}
