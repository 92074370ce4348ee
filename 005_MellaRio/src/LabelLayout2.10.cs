/*
 * Static helpers for chart axis labels. They pick a label interval from runs of blank labels,
 * decide through ordered flag checks whether labels are skipped or drawn, and measure label text.
 * They also format axis values, with a separate path for date axes, and do calendar arithmetic on
 * serial day numbers. Every date helper goes from serial to DateTime and back through
 * ShapeGeometry2. LayoutRowItems writes its results into the axis fields arug and aruh, and the
 * last two methods count entries in label trees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Converter;
using LanvoDex;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Base.Collections;
using MellaRio.Core.Spreadsheet.Shapes.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Worksheets;
using MellaRio.Base.Model;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Filter;

internal partial struct LabelLayout2
{
	/// <summary>
	/// Returns a label interval of at least 1, found from blank labels. Blanks before the first
	/// text form leadingGap and later blanks grow gap. At each later text the step is leadingGap +
	/// 1 + gap after halving, and the smallest step wins.
	/// </summary>
	private static int CalculateAutoHeight(AxisScale axis)
	{
		ChartModel model = axis.arvd();
		ArrayList labels;
		bool enabled;
		if (axis.arve() != AnchorMode2.Category)
		{
			labels = model.alfb().owo();
			model.alfb().owr();
			enabled = model.alfb().owi;
		}
		else
		{
			labels = model.alfb().owm();
			model.alfb().owq();
			enabled = model.alfb().owh;
		}
		// A disabled flag or a single label always gives an interval of 1.
		if (!enabled)
		{
			return 1;
		}
		if (labels.Count == 1)
		{
			return 1;
		}
		int best = int.MaxValue;
		float leadingGap = 0f;
		float gap = 0f;
		bool atStart = true;
		for (int index = 0; index < labels.Count; index++)
		{
			LabelItem label = (LabelItem)labels[index];
			// Null and empty text both count as blank slots.
			if (label.__n5feceb66ffc86f38d952786c() == null || label.__n5feceb66ffc86f38d952786c().Equals(""))
			{
				if (atStart)
				{
					leadingGap++;
				}
				else
				{
					gap++;
				}
				continue;
			}
			if (atStart)
			{
				if (index == 0)
				{
					leadingGap = 100f;
				}
				if (!(leadingGap > 0f))
				{
					return 1;
				}
				atStart = false;
				continue;
			}
			// gap becomes the smaller of leadingGap and half of gap, and leadingGap takes the same
			// value. For example, 2 leading blanks and then 4 blanks give min(2, 2) = 2, so step =
			// round(2 + 1 + 2) = 5. gap is not cleared here, so later blanks add to the halved
			// value.
			gap = leadingGap < gap / 2f ? leadingGap : gap / 2f;
			leadingGap = gap;
			int step = ShapeGeometry2.RoundToInt(leadingGap + 1f + gap);
			// Two adjacent labels with text give gap 0 and step 1, which ends the scan at once.
			if (step <= 1)
			{
				return 1;
			}
			if (step < best)
			{
				best = step;
			}
		}
		// Fewer than two labels with text leave best untouched, so the result is 1.
		if (best == int.MaxValue)
		{
			return 1;
		}
		return best;
	}

	/// <summary>
	/// The first rule that matches decides the result. Once both axis flags pass, Value and Series
	/// axes and Radar or BarPercentStacked series always skip. Other cases skip only when the axis
	/// flag is off, the style angle value is 0 and the series is not a pie.
	/// </summary>
	internal static bool ShouldSkipCell(AxisScale axis, DataSeries series)
	{
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
		{
			return false;
		}
		if (axis.arve() == AnchorMode2.Value || axis.arve() == AnchorMode2.Series)
		{
			return true;
		}
		if (series.__n4a44dc15364204a80fe80e90() == TokenKind.Radar || series.__n4a44dc15364204a80fe80e90() == TokenKind.BarPercentStacked)
		{
			return true;
		}
		if (axis.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (axis.arvi().__nef2d127de37b942baad06145() != 0)
		{
			return false;
		}
		if (series.__n4a44dc15364204a80fe80e90() == TokenKind.Pie || series.__n4a44dc15364204a80fe80e90() == TokenKind.PieExploded)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for Category or Date axes that pass both flags, are not skipped and are not pie
	/// series. The style angle value must be non-zero and not ±90.
	/// </summary>
	internal static bool HasVisibleContent(AxisScale axis, DataSeries series)
	{
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return false;
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
		{
			return false;
		}
		if (ShouldSkipCell(axis, series))
		{
			return false;
		}
		if (axis.arve() != AnchorMode2.Category && axis.arve() != AnchorMode2.Date)
		{
			return false;
		}
		if (!axis.__n5feceb66ffc86f38d952786c())
		{
			return false;
		}
		if (series.__n4a44dc15364204a80fe80e90() == TokenKind.Pie || series.__n4a44dc15364204a80fe80e90() == TokenKind.PieExploded)
		{
			return false;
		}
		if (Math.Abs(axis.arvi().__nef2d127de37b942baad06145()) == 90)
		{
			return false;
		}
		if (axis.arvi().__nef2d127de37b942baad06145() == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Width and height maxima are tracked separately, so the result can exceed every single label.
	/// An empty list gives 0 × 0.
	/// </summary>
	internal static Size MeasureItemSize(RenderContext2 context, IList items, int rotation, LabelStyle style, SizeF maxSize)
	{
		ChartModel model = style.abkl().arvd();
		// SizeF is a struct, so the 4-unit widening changes only this local copy.
		maxSize.Width += 4f;
		int maxWidth = 0;
		int maxHeight = 0;
		for (int index = 0; index < items.Count; index++)
		{
			LabelItem item = (LabelItem)items[index];
			string text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
			Size size = TextMeasurer3.ague(context, text, rotation, style.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
	/// Measures only the first and last tick labels and stores half of each label's width (when
	/// useWidth is true) or height as the axis end offsets.
	/// </summary>
	internal static void LayoutRowItems(RenderContext2 context, AxisScale axis, DataSeries series, bool useWidth)
	{
		if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
		{
			return;
		}
		ChartModel model = axis.arvd();
		DataPoint2 point = series.agxm().hju(0);
		TokenKind kind = series.__n4a44dc15364204a80fe80e90();
		LabelStyle style = axis.arvi();
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool linked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useSourceFormat = false;
		// The series' own number format replaces the axis format only when the style flag is set
		// and the series has a point at index 0.
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSourceFormat = true;
		}
		int startOffset = 0;
		int endOffset = 0;
		for (int index = 0; index < axis.arui.Count; index++)
		{
			// Middle ticks cannot change either offset.
			if (index != 0 && index != axis.arui.Count - 1)
			{
				continue;
			}
			string text = "";
			// The tick is scaled by a power of ten from the axis, so tick 2.5 with exponent 3
			// gives 2500.
			double value = (double)axis.arui[index] * Math.Pow(10.0, (int)axis.arux().__n6b86b273ff34fce19d6b804e());
			if (!useSourceFormat)
			{
				text = FormatCellValue(axis, value);
			}
			else
			{
				// For these series kinds, a fixed format replaces the point's format.
				if (AxisLabelLayout.IsIdentifierStart(kind))
				{
					format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				}
				text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), value, format, linked);
			}
			Size size = TextMeasurer3.ague(axis.arvd().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), axis.arvd().alfc().hkh.Size, TextAlignment.Center, TextAlignment.Center);
			// With a single tick, index 0 is both first and last, so both offsets get the same
			// half size.
			if (index == 0)
			{
				startOffset = useWidth ? size.Width / 2 : size.Height / 2;
			}
			if (index == axis.arui.Count - 1)
			{
				endOffset = useWidth ? size.Width / 2 : size.Height / 2;
			}
		}
		// When this axis flag is set, the start and end offsets trade places.
		if (axis.__n73475cb40a568e8da8a045ce())
		{
			int swap = startOffset;
			startOffset = endOffset;
			endOffset = swap;
		}
		axis.arug = startOffset;
		axis.aruh = endOffset;
	}

	internal static DateTime SerialToDate(double serial, bool date1904)
	{
		return ShapeGeometry2.FromExcelSerial(serial, date1904);
	}

	/// <summary>
	/// The cast drops the fractional time of day, so 45000.75 becomes 45000.
	/// </summary>
	internal static int DateToSerialDay(DateTime date, bool date1904)
	{
		return (int)ShapeGeometry2.ToExcelSerial(date, date1904);
	}

	/// <summary>
	/// Date axes whose label position is Date go through DateTime formatting. All other values use
	/// the axis number format and its link flag.
	/// </summary>
	internal static string FormatCellValue(AxisScale axis, object value)
	{
		string format = axis.arvi().__nd4735e3a265e16eee03f5971();
		bool linked = axis.arvi().__ne7f6c011776e8db7cd330b54();
		string result = "";
		if ((axis.arve() == AnchorMode2.Category || axis.arve() == AnchorMode2.Date) && axis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
		{
			// Convert.ToInt32 rounds to the nearest whole day, with ties going to the even number.
			DateTime date = SerialToDate(Convert.ToInt32(value), axis.arvd().__n7a61b53701befdae0eeeffae());
			if (format != "")
			{
				try
				{
					// The ToString call only tests the format. If it throws, a fixed format chosen
					// by the axis base unit is used instead.
					date.ToString(format);
				}
				catch
				{
					if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Days)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					}
					else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months)
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					}
					else
					{
						format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
					}
				}
			}
			else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Days)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			else if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months)
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			else
			{
				format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			result = NumberFormatter.FormatWithEvaluator(axis.arvd().__n3d914f9348c9cc0ff8a79716(), date, format);
		}
		else
		{
			result = CellRenderer3.FormatValue(axis.arvd().__n3d914f9348c9cc0ff8a79716(), value, format, linked);
		}
		return result;
	}

	/// <summary>
	/// Counts calendar boundaries crossed, not full periods. Jan 31 to Feb 1 is 1 month, and Dec 31
	/// to Jan 1 is 1 year.
	/// </summary>
	internal static int DateDifference(AxisScale2 unit, int endSerial, int startSerial, bool date1904)
	{
		DateTime end = SerialToDate(endSerial, date1904);
		DateTime start = SerialToDate(startSerial, date1904);
		if (unit == AxisScale2.Days)
		{
			return endSerial - startSerial;
		}
		if (unit == AxisScale2.Months)
		{
			return (end.Year - start.Year) * 12 + end.Month - start.Month;
		}
		return end.Year - start.Year;
	}

	/// <summary>
	/// Like DateDifference, but a partial period rounds up. Jan 10 to Mar 15 gives 2 months, and
	/// the day gap of 5 adds one, making 3.
	/// </summary>
	internal static int CountDateIntervals(AxisScale2 unit, int endSerial, int startSerial, bool date1904)
	{
		DateTime end = SerialToDate(endSerial, date1904);
		DateTime start = SerialToDate(startSerial, date1904);
		int count;
		if (unit == AxisScale2.Days)
		{
			count = endSerial - startSerial;
		}
		else if (unit == AxisScale2.Months)
		{
			count = (end.Year - start.Year) * 12 + end.Month - start.Month;
			if (end.Day - start.Day > 0)
			{
				count++;
			}
		}
		else
		{
			count = end.Year - start.Year;
			// The day gap is checked only when the month gap is not positive. So 2020-05-10 to
			// 2022-03-20 gives 2 years, and the day gap of 10 adds one, making 3.
			if (end.Month - start.Month > 0)
			{
				count++;
			}
			else if (end.Day - start.Day > 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// A unit finer than the base unit does not apply as given. Under a Months base every unit
	/// other than Months adds years, and under Years every unit adds years. AddMonths caps the day
	/// at the month's end, so Jan 31 plus one month is the last day of February.
	/// </summary>
	internal static int AddDateInterval(AxisScale2 baseUnit, AxisScale2 unit, int amount, int serial, bool date1904)
	{
		DateTime start = SerialToDate(serial, date1904);
		DateTime result;
		if (baseUnit == AxisScale2.Days)
		{
			if (unit == AxisScale2.Days)
			{
				result = start.AddDays(amount);
			}
			else if (unit == AxisScale2.Months)
			{
				result = start.AddMonths(amount);
			}
			else
			{
				result = start.AddYears(amount);
			}
		}
		else if (baseUnit == AxisScale2.Months)
		{
			if (unit == AxisScale2.Months)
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
		return DateToSerialDay(result, date1904);
	}

	/// <summary>
	/// Moves a serial back to the first day of its month or year. Days returns the serial
	/// unchanged.
	/// </summary>
	internal static int ResolveDatePeriodStart(AxisScale2 unit, int serial, bool date1904)
	{
		if (unit == AxisScale2.Days)
		{
			return serial;
		}
		if (unit == AxisScale2.Months)
		{
			DateTime date = SerialToDate(serial, date1904);
			DateTime monthStart = new DateTime(date.Year, date.Month, 1);
			return DateToSerialDay(monthStart, date1904);
		}
		DateTime value = SerialToDate(serial, date1904);
		DateTime yearStart = new DateTime(value.Year, 1, 1);
		return DateToSerialDay(yearStart, date1904);
	}

	/// <summary>
	/// Counts leaf nodes recursively, where a node with a null or empty child collection counts as
	/// one. A node with a leaf and a child holding two leaves gives 3.
	/// </summary>
	internal static int CountNestedItems(ChildNode node)
	{
		int total = 0;
		if (node.__nef2d127de37b942baad06145() == null)
		{
			return 1;
		}
		if (node.__nef2d127de37b942baad06145().Count == 0)
		{
			return 1;
		}
		for (int index = 0; index < node.__nef2d127de37b942baad06145().Count; index++)
		{
			total += CountNestedItems(node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(index));
		}
		return total;
	}

	/// <summary>
	/// Follows only the first child at each level and returns the number of steps. An item with a
	/// null child collection gives 0.
	/// </summary>
	private static int CountChildNodes(LabelItem item)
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
