/*
 * Prepares a value axis to be laid out as a date axis. HasValidSeriesData decides whether an
 * automatic axis's category data can be treated as dates. FillChartCells turns the category points
 * into integer serials, or makes serials 1..n when none are usable, and writes them to every
 * series' data points. It then sets the axis bounds and base unit from the sorted serials and
 * rebuilds the axis's tick list from minimum to maximum.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{
	private static bool HasValidSeriesData(ValueAxis axis)
	{
		LabelPosition axisType = axis.__n4e07408562bedb8b60ce05c1();
		// An explicit label position decides the result by itself: only Date passes, and the data
		// is not examined.
		if (axisType != LabelPosition.Automatic)
		{
			return axisType == LabelPosition.Date;
		}
		ChartModel2 model = axis.pcx();
		ArrayList values;
		ArrayList[] references;
		// A nonzero pcy() selects the second pair of value and reference lists. FillChartCells
		// makes the same choice, so both methods read the same data.
		if (axis.pcy() != 0)
		{
			values = model.cxl().atje();
			references = model.cxl().atjh();
		}
		else
		{
			values = model.cxl().atjc();
			references = model.cxl().atjg();
		}
		// Any reference array, even an empty one, rejects the data.
		if (references != null)
		{
			return false;
		}
		if (values.Count <= 0)
		{
			return false;
		}
		// The first point is checked only through its flag and its format string. Its value is not
		// type-checked like the points after it.
		ChartDataPoint2 first = (ChartDataPoint2)values[0];
		if (!first.__n4e07408562bedb8b60ce05c1())
		{
			return false;
		}
		if (!IsValidSheetName(first.__nd4735e3a265e16eee03f5971()))
		{
			return false;
		}
		for (int i = 1; i < values.Count; i++)
		{
			ChartDataPoint2 point = (ChartDataPoint2)values[i];
			// Points with this flag set are skipped instead of failing the check.
			if (point.__n4b227777d4dd1fc61c6f884f())
			{
				continue;
			}
			object value = point.__n5feceb66ffc86f38d952786c();
			// Null or the empty string rejects the whole axis.
			bool isEmpty = value == null || value.Equals("");
			if (isEmpty)
			{
				return false;
			}
			bool isNumeric = false;
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			// Only Boolean, Int32, Double and DateTime values count. For example, a string or
			// Int64 value returns false.
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.Int32:
			case TypeCode.Double:
			case TypeCode.DateTime:
				isNumeric = true;
				break;
			}
			if (!isNumeric)
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsValidSheetName(string format)
	{
		int stringKey = 11;
		bool result;
		// A null format is rejected before the string is lowercased.
		if (format == null)
		{
			result = false;
		}
		else
		{
			// The string is lowercased so the searches ignore case.
			format = format.ToLower();
			if (format.IndexOf(TextLineFormatCollection.b("", stringKey)) != -1)
			{
				result = true;
			}
			else if (format.IndexOf(TextLineFormatCollection.b("", stringKey)) != -1)
			{
				result = true;
			}
			else if (format.IndexOf(TextLineFormatCollection.b("", stringKey)) == -1)
			{
				result = false;
			}
			else if (format.IndexOf(TextLineFormatCollection.b("", stringKey)) != -1)
			{
				result = false;
			}
			else if (format.IndexOf(TextLineFormatCollection.b("", stringKey)) != -1)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		return result;
	}

	private static void FillChartCells(RenderContext3 context, ValueAxis axis, Rectangle bounds, ChartType_Chart chartType, ChartBuilder seriesCollection, bool isVertical)
	{
		int stringKey = 8;
		ChartModel2 model = axis.pcx();
		ArrayList dataValues = axis.pci;
		ArrayList categories;
		if (axis.pcy() != 0)
		{
			categories = model.cxl().atje();
		}
		else
		{
			categories = model.cxl().atjc();
		}
		// The category count is capped at MaxItemCount of the series collection. The extra
		// categories are removed from the list in place.
		int maxCount = MaxItemCount(seriesCollection.atjk());
		bool generated = categories.Count == 0;
		ArrayList serials = new ArrayList();
		if (categories.Count > 0)
		{
			if (maxCount < categories.Count)
			{
				categories.RemoveRange(maxCount, categories.Count - maxCount);
			}
			// The loop walks a shallow clone, so clearing categories on a bad point does not
			// change the list being iterated.
			ArrayList copy = (ArrayList)categories.Clone();
			for (int i = 0; i < copy.Count; i++)
			{
				ChartDataPoint2 point = (ChartDataPoint2)copy[i];
				int serial = ConvertToInt32(point.__n5feceb66ffc86f38d952786c(), model.__n9f14025af0065b30e47e23eb());
				// A negative serial on a point without the flag drops every collected serial and
				// category, and the categories are generated instead.
				if (serial >= 0)
				{
					serials.Add(serial);
				}
				else if (!point.__n4b227777d4dd1fc61c6f884f())
				{
					generated = true;
					serials.Clear();
					categories.Clear();
					break;
				}
			}
		}
		if (generated)
		{
			string format;
			if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Days)
			{
				format = TextLineFormatCollection.b("", stringKey);
			}
			else if (axis.__n4523540f1504cd17100c4835() == PairedIndex.Months)
			{
				format = TextLineFormatCollection.b("", stringKey);
			}
			else
			{
				format = TextLineFormatCollection.b("", stringKey);
			}
			// Generated categories are numbered from 1 to maxCount. Their serials are those same
			// numbers, and their format depends on the axis base unit.
			for (int index = 1; index <= maxCount; index++)
			{
				ChartDataPoint2 point = new ChartDataPoint2(null, index);
				point.__n6b86b273ff34fce19d6b804e(false);
				point.__n5feceb66ffc86f38d952786c(format);
				categories.Add(point);
				serials.Add(index);
			}
		}
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			ChartSeries2 series = seriesCollection.atjd(seriesIndex);
			for (int pointIndex = 0; pointIndex < categories.Count; pointIndex++)
			{
				DataPoint2 dataPoint = series.axuv().ahyk(pointIndex);
				if (dataPoint != null)
				{
					ChartDataPoint2 category = (ChartDataPoint2)categories[pointIndex];
					// Each series' point at the same index takes the category's serial. Missing
					// points are skipped.
					int serial = ConvertToInt32(category.__n5feceb66ffc86f38d952786c(), model.__n9f14025af0065b30e47e23eb());
					dataPoint.ajud(serial);
				}
			}
		}
		ArrayList sortedSerials = new ArrayList();
		sortedSerials.AddRange(serials);
		// Sorting lets the first entry serve as the minimum and the last as the maximum. At least
		// one serial must exist at this point.
		sortedSerials.Sort();
		if (axis.__n59e19706d51d39f66711c265())
		{
			axis.__n4e07408562bedb8b60ce05c1(ChartLabelLayout3.TruncateDateToUnit(axis.__n4523540f1504cd17100c4835(), (int)sortedSerials[sortedSerials.Count - 1], model.__n9f14025af0065b30e47e23eb()));
		}
		if (axis.__n670671cd97404156226e5079())
		{
			axis.__nef2d127de37b942baad06145(ChartLabelLayout3.TruncateDateToUnit(axis.__n4523540f1504cd17100c4835(), (int)sortedSerials[0], model.__n9f14025af0065b30e47e23eb()));
		}
		if (axis.__nc2356069e9d1e79ca9243781())
		{
			// The sorted order matters because the grouping unit is judged from gaps between
			// neighbouring serials.
			PairedIndex unit = GetDateGroupingUnit(sortedSerials, model.__n9f14025af0065b30e47e23eb());
			axis.__n6b86b273ff34fce19d6b804e(unit);
		}
		SetAxisMajorUnit(context, axis, bounds, chartType, isVertical, generated);
		int minimum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		dataValues.Clear();
		dataValues.Add(minimum);
		int current = ChartLabelLayout3.AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minimum, model.__n9f14025af0065b30e47e23eb());
		// Ticks are added while current is at most maximum. For example, with minimum 100, maximum
		// 120 and a step of 7 serials, the list is 100, 107, 114, and 121 stops the loop.
		while (maximum - current >= 0)
		{
			dataValues.Add(current);
			current = ChartLabelLayout3.AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), current, model.__n9f14025af0065b30e47e23eb());
		}
	}

	private static PairedIndex GetDateGroupingUnit(IList serials, bool date1904)
	{
		// With fewer than two serials there is no gap to test, so the result stays Years.
		PairedIndex result = PairedIndex.Years;
		int dayThreshold = 28;
		for (int i = 0; i < serials.Count - 1; i++)
		{
			DateTime date = ChartLabelLayout3.ConvertToDate((int)serials[i], date1904);
			DateTime nextDate = ChartLabelLayout3.ConvertToDate((int)serials[i + 1], date1904);
			// A gap shorter than 28 days sets Days, and Days is never replaced. A gap shorter than
			// a year sets Months only while the result is still Years. For example, Jan 1 → Mar 1
			// gives Months, then Mar 1 → Mar 10 gives Days.
			if (date.AddDays(dayThreshold) > nextDate)
			{
				result = PairedIndex.Days;
			}
			else if (date.AddYears(1) > nextDate && result == PairedIndex.Years)
			{
				result = PairedIndex.Months;
			}
		}
		return result;
	}
}
