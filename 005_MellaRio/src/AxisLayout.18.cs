/*
 * Builds the values of a date-style axis. The axis's records are each turned into an integer by
 * ConvertToInt; the code falls back to the sequence 1..maxCount when there are no records or a
 * record's value cannot be converted. It writes those integers onto the matching data points of
 * every series, then uses their sorted copy to fill the scale's automatic maximum, minimum and
 * unit where the scale's flags ask for it. After LayoutLabels it rebuilds tickValues by stepping
 * from the minimum to the maximum. ValidateSource throws ArgumentException for inconsistent scale
 * settings.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLayout
{
	private static void WriteRecords(RenderContext context, AxisScale scale, Rectangle bounds, TokenKind kind, SeriesList seriesList, bool flag)
	{
		int key = 3;
		Worksheet3 sheet = scale.arts();
		ArrayList tickValues = scale.arsx;
		ArrayList records;
		// Which record list is used depends only on whether artt() cast to int is zero.
		if ((int)scale.artt() != 0)
		{
			records = sheet.aldq().ove();
		}
		else
		{
			records = sheet.aldq().ovc();
		}
		// Records beyond maxCount are trimmed from the end, and the index fallback creates exactly
		// maxCount entries, so records never exceed this count.
		int maxCount = MaxGroupSize(seriesList.ovk());
		bool useIndexes = false;
		if (records.Count == 0)
		{
			useIndexes = true;
		}
		ArrayList values = new ArrayList();
		if (records.Count > 0)
		{
			while (records.Count > maxCount)
			{
				records.RemoveAt(records.Count - 1);
			}
			for (int i = 0; i < records.Count; i++)
			{
				CellRecord3 record = (CellRecord3)records[i];
				// Records whose value string matches the fixed text are dropped; i-- makes the
				// next pass look at the element that slid into slot i.
				if (record.__n5feceb66ffc86f38d952786c() != null && record.__n5feceb66ffc86f38d952786c().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
				{
					records.RemoveAt(i);
					i--;
					continue;
				}
				// Only values of 0 or more are kept. A negative value, including the -10000 that
				// ConvertToInt returns for null, discards everything and switches to indexes when
				// __n4b227777d4dd1fc61c6f884f() is false. When that call is true, the record stays
				// but adds no value, so values can be shorter than records.
				int value = ConvertToInt(record.__n5feceb66ffc86f38d952786c(), scale.arts().__n7a61b53701befdae0eeeffae());
				if (value >= 0)
				{
					values.Add(value);
				}
				else if (!record.__n4b227777d4dd1fc61c6f884f())
				{
					useIndexes = true;
					values.Clear();
					records.Clear();
					break;
				}
			}
		}
		if (useIndexes)
		{
			// The label text depends on the unit: Days, Months or any other unit.
			string text = "";
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			else if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			else
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			// For example, maxCount 3 yields three cells holding 1, 2 and 3, each given the same
			// text, and values becomes 1, 2, 3.
			for (int index = 1; index <= maxCount; index++)
			{
				CellValue4 cell = new CellValue4(null, (object)index);
				cell.__n6b86b273ff34fce19d6b804e(false);
				cell.__n5feceb66ffc86f38d952786c(text);
				records.Add(cell);
				values.Add(index);
			}
		}
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = seriesList.ovd(seriesIndex);
			// Points are paired with records by position, and a null point is skipped. Each point
			// gets its record's value after ConvertToInt.
			for (int pointIndex = 0; pointIndex < records.Count; pointIndex++)
			{
				DataPoint point = series.agwb().hik(pointIndex);
				if (point != null)
				{
					CellValue4 cell = (CellValue4)records[pointIndex];
					int value = ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), scale.arts().__n7a61b53701befdae0eeeffae());
					point.__n6b86b273ff34fce19d6b804e((double)value);
				}
			}
		}
		// values is copied before sorting, so the smallest value is sorted[0] and the largest is
		// the last element.
		ArrayList sorted = new ArrayList();
		sorted.AddRange(values);
		sorted.Sort();
		if (scale.__n59e19706d51d39f66711c265())
		{
			scale.artt((double)ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), (int)sorted[sorted.Count - 1], sheet.__n7a61b53701befdae0eeeffae()));
		}
		if (scale.__n670671cd97404156226e5079())
		{
			scale.__nef2d127de37b942baad06145((double)ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), (int)sorted[0], sheet.__n7a61b53701befdae0eeeffae()));
		}
		if (scale.__n4a44dc15364204a80fe80e90())
		{
			// sorted is passed in ascending order, which is the order ClassifyDateSpan compares
			// neighbours in.
			ScaleInfo unit = ClassifyDateSpan(sorted, sheet.__n7a61b53701befdae0eeeffae());
			scale.__n6b86b273ff34fce19d6b804e(unit);
		}
		LayoutLabels(context, scale, bounds, kind, flag, useIndexes);
		int minimum = (int)scale.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)scale.__nb17ef6d19c7a5b1ee83b907c();
		int current = minimum;
		// tickValues always starts with the minimum. Each later step result is added while it does
		// not exceed the maximum, and the loop ends only once a step result passes the maximum.
		// For example, with minimum 10, maximum 25 and step results 20 then 30, the ticks are 10
		// and 20.
		tickValues.Clear();
		tickValues.Add(minimum);
		current = ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)scale.__n8527a891e224136950ff32ca(), current, sheet.__n7a61b53701befdae0eeeffae());
		while (maximum - current >= 0)
		{
			tickValues.Add(current);
			current = ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)scale.__n8527a891e224136950ff32ca(), current, sheet.__n7a61b53701befdae0eeeffae());
		}
	}

	/// <summary>
	/// Starts at Years. Any neighbouring pair less than 28 days apart sets Days, which nothing
	/// later replaces. A pair less than a year apart sets Months only while the result is still
	/// Years. Fewer than two values leave Years. For example, gaps of 59 days then 9 days give
	/// Months, then Days.
	/// </summary>
	private static ScaleInfo ClassifyDateSpan(IList values, bool dateFlag)
	{
		ScaleInfo result = ScaleInfo.Years;
		int days = 28;
		int index = 0;
		while (index < values.Count - 1)
		{
			DateTime dateTime = ChartRenderer.ums((double)(int)values[index], dateFlag);
			DateTime dateTime2 = ChartRenderer.ums((double)(int)values[index + 1], dateFlag);
			if (dateTime.AddDays(days) > dateTime2)
			{
				result = ScaleInfo.Days;
			}
			else if (dateTime.AddYears(1) > dateTime2 && result == ScaleInfo.Years)
			{
				result = ScaleInfo.Months;
			}
			index++;
		}
		return result;
	}

	internal static int ConvertToInt(object value, bool dateFlag)
	{
		// -10000 is returned for null and is passed as the default when the value is parsed.
		int result = -10000;
		if (value != null)
		{
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.Double:
			case TypeCode.Int32:
				// Convert.ToInt32 maps true to 1 and rounds doubles to the nearest integer, with
				// ties going to the even one, so 2.5 becomes 2.
				return Convert.ToInt32(value);
			case TypeCode.String:
				return DrawingHelper.ParseIntOrDefault(value, result);
			case TypeCode.DateTime:
			{
				DateTime dateTime = Convert.ToDateTime(value);
				// DateTime values are handed to ChartRenderer.ums together with dateFlag.
				return ChartRenderer.ums(dateTime, dateFlag);
			}
			default:
				return DrawingHelper.ParseIntOrDefault(value, result);
			}
		}
		return result;
	}

	private static void ValidateSource(AxisScale scale)
	{
		int key = 5;
		// The minimum checks are skipped when __n670671cd97404156226e5079() is true, the same flag
		// that lets WriteRecords set the minimum from the data.
		if (!scale.__n670671cd97404156226e5079())
		{
			if (scale.__nf5ca38f748a1d6eaf726b8a4() < 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			if (!scale.__n59e19706d51d39f66711c265() && scale.__nf5ca38f748a1d6eaf726b8a4() > scale.__nb17ef6d19c7a5b1ee83b907c())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
		}
		if (!scale.__n59e19706d51d39f66711c265() && scale.__nb17ef6d19c7a5b1ee83b907c() < 0.0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// These two checks change the scale instead of throwing: they pass false to a setter when
		// the step amount is positive and its unit is not below the scale's unit.
		if (scale.__n8527a891e224136950ff32ca() > 0.0 && scale.__ne629fa6598d732768f7c726b() >= scale.__nd4735e3a265e16eee03f5971())
		{
			scale.__n6b86b273ff34fce19d6b804e(false);
		}
		if (scale.__n4ec9599fc203d176a301536c() > 0.0 && scale.__n9400f1b21cb527d7fa3d3eab() >= scale.__nd4735e3a265e16eee03f5971())
		{
			scale.__n19581e27de7ced00ff1ce50b(false);
		}
		// When __n35135aaa6cc23891b40cb3f3() is false, the step amount must be positive. Its unit
		// may not be Days under Months, or Days or Months under Years.
		if (!scale.__n35135aaa6cc23891b40cb3f3())
		{
			if (scale.__n8527a891e224136950ff32ca() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months && scale.__ne629fa6598d732768f7c726b() == ScaleInfo.Days)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years && (scale.__ne629fa6598d732768f7c726b() == ScaleInfo.Days || scale.__ne629fa6598d732768f7c726b() == ScaleInfo.Months))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
		}
		if (!scale.__n624b60c58c9d8bfb6ff1886c())
		{
			if (scale.__n4ec9599fc203d176a301536c() <= 0.0)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months && scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Days)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years && (scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Days || scale.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
		}
		if (!scale.__n35135aaa6cc23891b40cb3f3() && !scale.__n624b60c58c9d8bfb6ff1886c())
		{
			// Both settings are stepped from 1 with the same base unit, and the first result may
			// not be smaller than the second.
			if (ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), scale.__ne629fa6598d732768f7c726b(), (int)scale.__n8527a891e224136950ff32ca(), 1, scale.arts().__n7a61b53701befdae0eeeffae()) < ChartRenderer.ums(scale.__nd4735e3a265e16eee03f5971(), scale.__n9400f1b21cb527d7fa3d3eab(), (int)scale.__n4ec9599fc203d176a301536c(), 1, scale.arts().__n7a61b53701befdae0eeeffae()))
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
		}
	}
}
