/*
 * Decides whether a chart axis should be treated as a date axis and, if so, fills in its point
 * positions, bounds, base unit and major ticks. ShouldSkipSeries and IsDateSeries pick the value
 * or category items by the axis kind and return false whenever item lists exist. They then test
 * the first item's text with ContainsMarker and scan for Boolean, Int32, Double or DateTime
 * values. BuildSeries converts values with ConvertToInt, writes them into every series' points,
 * derives automatic bounds and base unit from the sorted values, calls LayoutCategoryAxis, then
 * rebuilds the major tick list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
	/// <summary>
	/// A fixed scale answers only by being Time. An automatic scale returns true only when the
	/// first item's text passes ContainsMarker, at least one later unfiltered item is checked, and
	/// every checked item is a non-blank Boolean, Int32, Double or DateTime. For example, header
	/// text followed by 3 and 4.5 gives true, while header text followed by "abc" gives false.
	/// </summary>
	private static bool ShouldSkipSeries(ValueRange range)
	{
		if (range.GetScaleKind() != ScaleKind2.Automatic)
		{
			return range.GetScaleKind() == ScaleKind2.Time;
		}
		ChartModel2 chart = range.GetChart();
		ArrayList items = null;
		ArrayList[] lists = null;
		if ((int)range.GetAxisKind() != 0)
		{
			items = chart.GetData().GetValueItems();
			lists = chart.GetData().GetValueLists();
		}
		else
		{
			items = chart.GetData().GetCategoryItems();
			lists = chart.GetData().GetCategoryLists();
		}
		if (lists != null)
		{
			return false;
		}
		if (items.Count <= 0)
		{
			return false;
		}
		SeriesItem first = (SeriesItem)items[0];
		if (!first.HasText())
		{
			return false;
		}
		if (!ContainsMarker(first.GetText()))
		{
			return false;
		}
		bool allNumeric = true;
		bool noneChecked = true;
		// Starts at 1 because item 0 is the header whose text was tested above; if every later
		// item is filtered, noneChecked stays true and the result is false.
		for (int i = 1; i < items.Count; i++)
		{
			SeriesItem item = (SeriesItem)items[i];
			if (item.IsFiltered())
			{
				continue;
			}
			bool isBlank = false;
			if (item.GetValue() == null)
			{
				isBlank = true;
			}
			else if (item.GetValue().Equals(""))
			{
				isBlank = true;
			}
			noneChecked = false;
			if (isBlank)
			{
				allNumeric = false;
				break;
			}
			bool isNumeric = false;
			switch (Type.GetTypeCode(item.GetValue().GetType()))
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
				allNumeric = false;
				break;
			}
		}
		if (!allNumeric)
		{
			return false;
		}
		if (noneChecked)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The test ignores case. Text containing "as" or "go" passes at once; otherwise it must
	/// contain "el" and neither "to" nor "in". For example, "label" passes and "total" fails. Null
	/// fails.
	/// </summary>
	private static bool ContainsMarker(string text)
	{
		if (text != null)
		{
			text = text.ToLower();
			if (text.IndexOf("as") != -1 || text.IndexOf("go") != -1)
			{
				return true;
			}
			if (text.IndexOf("el") == -1)
			{
				return false;
			}
			if (text.IndexOf("to") != -1 || text.IndexOf("in") != -1)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// A Category scale is never a date axis. A fixed non-category scale passes when the values
	/// match or when there are no items at all, while an automatic scale relies only on the match.
	/// </summary>
	private static bool IsDateSeries(ValueRange range)
	{
		if (range.GetScaleKind() == ScaleKind2.Category)
		{
			return false;
		}
		ChartModel2 chart = range.GetChart();
		ArrayList items;
		ArrayList[] lists;
		if ((int)range.GetAxisKind() != 0)
		{
			items = chart.GetData().GetValueItems();
			lists = chart.GetData().GetValueLists();
		}
		else
		{
			items = chart.GetData().GetCategoryItems();
			lists = chart.GetData().GetCategoryLists();
		}
		if (lists != null)
		{
			return false;
		}
		bool matches = HasMatchingValue(items, range.GetScaleKind());
		if (range.GetScaleKind() != ScaleKind2.Automatic)
		{
			if (matches)
			{
				return true;
			}
			return items.Count <= 0;
		}
		return matches;
	}

	/// <summary>
	/// The first item's text must pass ContainsMarker unless the scale is Time. The scan starts at
	/// index 0, so the first item's own value must also qualify unless it is filtered.
	/// </summary>
	private static bool HasMatchingValue(ArrayList items, ScaleKind2 scaleKind)
	{
		if (items.Count <= 0)
		{
			return false;
		}
		SeriesItem first = (SeriesItem)items[0];
		bool startsWithMarker = first.HasText() && ContainsMarker(first.GetText());
		if (!startsWithMarker && scaleKind != ScaleKind2.Time)
		{
			return false;
		}
		bool result = true;
		for (int i = 0; i < items.Count; i++)
		{
			SeriesItem item = (SeriesItem)items[i];
			if (item.IsFiltered())
			{
				continue;
			}
			// Values whose text is empty are skipped here, so in this loop only a null value fails
			// as blank.
			if (item.GetValue() != null && item.GetValue().ToString().Equals(""))
			{
				continue;
			}
			bool isBlank = false;
			if (item.GetValue() == null)
			{
				isBlank = true;
			}
			else if (item.GetValue().Equals(""))
			{
				isBlank = true;
			}
			if (isBlank)
			{
				result = false;
				break;
			}
			bool isNumeric = false;
			switch (Type.GetTypeCode(item.GetValue().GetType()))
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
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// True for the six numeric token kinds listed and false for every other kind.
	/// </summary>
	private static bool IsNumericKind(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.Integer:
		case TokenKind.Long:
		case TokenKind.Float:
		case TokenKind.Double:
		case TokenKind.Decimal:
		case TokenKind.Currency:
			return true;
		default:
			return false;
		}
	}

	private static void BuildSeries(RenderContext context, ValueRange range, Rectangle bounds, TokenKind chartKind, SeriesCollection seriesCollection, bool flag)
	{
		ChartModel2 chart = range.GetChart();
		ArrayList ticks = range.MajorTicks;
		ArrayList items;
		if ((int)range.GetAxisKind() != 0)
		{
			items = chart.GetData().GetValueItems();
		}
		else
		{
			items = chart.GetData().GetCategoryItems();
		}
		// Items past the largest series offset are removed from the chart's own list, not from a
		// copy.
		int maxOffset = FindMaxOffset(seriesCollection.GetOffsets());
		bool usePlaceholders = false;
		if (items.Count == 0)
		{
			usePlaceholders = true;
		}
		ArrayList values = new ArrayList();
		if (items.Count > 0)
		{
			if (maxOffset < items.Count)
			{
				items.RemoveRange(maxOffset, items.Count - maxOffset);
			}
			// Iterates a clone because the loop may clear the live list.
			ArrayList snapshot = (ArrayList)items.Clone();
			for (int i = 0; i < snapshot.Count; i++)
			{
				SeriesItem item = (SeriesItem)snapshot[i];
				int value = ConvertToInt(item.GetValue(), range.GetChart().IsDate1904());
				// Non-negative results are kept even for filtered items. A negative result from a
				// filtered item is only dropped, but from an unfiltered item it discards all
				// values and switches to placeholders.
				if (value >= 0)
				{
					values.Add(value);
					continue;
				}
				if (item.IsFiltered())
				{
					continue;
				}
				usePlaceholders = true;
				values.Clear();
				items.Clear();
				break;
			}
		}
		if (usePlaceholders)
		{
			string text = "";
			// Placeholders are numbered 1 to maxOffset and use their index as the value, so
			// maxOffset 3 gives values 1, 2 and 3.
			for (int index = 1; index <= maxOffset; index++)
			{
				SeriesItem placeholder = new SeriesItem(null, index);
				placeholder.SetHidden(false);
				placeholder.SetValue(text);
				items.Add(placeholder);
				values.Add(index);
			}
		}
		for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
		{
			DataSeries series = seriesCollection.GetSeries(seriesIndex);
			for (int pointIndex = 0; pointIndex < items.Count; pointIndex++)
			{
				// Points missing at an index are skipped rather than created.
				DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				SeriesItem item = (SeriesItem)items[pointIndex];
				int value = ConvertToInt(item.GetValue(), range.GetChart().IsDate1904());
				point.SetCategoryValue((double)value);
			}
		}
		ArrayList sortedValues = new ArrayList();
		sortedValues.AddRange(values);
		sortedValues.Sort();
		// Maximum and minimum come from the last and first sorted entries, truncated to the base
		// unit that is current before the base unit below is updated.
		if (range.IsAutoMaximum())
		{
			range.SetMaximum((double)LabelLayout2.TruncateToPeriod(range.GetBaseUnit(), (int)sortedValues[sortedValues.Count - 1], chart.IsDate1904()));
		}
		if (range.IsAutoMinimum())
		{
			range.SetMinimum((double)LabelLayout2.TruncateToPeriod(range.GetBaseUnit(), (int)sortedValues[0], chart.IsDate1904()));
		}
		if (range.IsAutoBaseUnit())
		{
			ScaleInfo unit = GetDateGrouping(sortedValues, chart.IsDate1904());
			range.SetBaseUnit(unit);
		}
		// Minimum, maximum and major unit are read only after layout.
		LayoutCategoryAxis(context, range, bounds, chartKind, flag, usePlaceholders);
		int minimum = (int)range.GetMinimum();
		int maximum = (int)range.GetMaximum();
		int tick = minimum;
		ticks.Clear();
		// The minimum is always the first tick. Further ticks step by the major unit while they do
		// not pass the maximum.
		ticks.Add(minimum);
		tick = LabelLayout2.AddDateUnits(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), tick, chart.IsDate1904());
		while (maximum - tick >= 0)
		{
			ticks.Add(tick);
			tick = LabelLayout2.AddDateUnits(range.GetBaseUnit(), range.GetMajorUnitScale(), (int)range.GetMajorUnit(), tick, chart.IsDate1904());
		}
	}

	/// <summary>
	/// Expects sorted values. Any consecutive gap under 28 days yields Days, and Days is never
	/// raised again. A gap under one year turns Years into Months. Fewer than two values gives
	/// Years. For example, 0, 10 and 400 give Days.
	/// </summary>
	private static ScaleInfo GetDateGrouping(IList values, bool date1904)
	{
		ScaleInfo result = ScaleInfo.Years;
		for (int i = 0; i < values.Count - 1; i++)
		{
			DateTime current = LabelLayout2.ToDateTime((double)(int)values[i], date1904);
			DateTime next = LabelLayout2.ToDateTime((double)(int)values[i + 1], date1904);
			int minimumDays = 28;
			if (current.AddDays(minimumDays) > next)
			{
				result = ScaleInfo.Days;
			}
			else if (current.AddYears(1) > next)
			{
				if (result == ScaleInfo.Years)
				{
					result = ScaleInfo.Months;
				}
			}
		}
		return result;
	}

	internal static int ConvertToInt(object value, bool date1904)
	{
		// Any negative result is read by BuildSeries as a failed conversion; this default is
		// negative.
		int defaultValue = -10000;
		if (value == null)
		{
			return defaultValue;
		}
		Type type = value.GetType();
		switch (Type.GetTypeCode(type))
		{
		case TypeCode.Boolean:
		case TypeCode.Double:
		case TypeCode.Int32:
			// Convert.ToInt32 rounds a Double to the nearest integer, with ties going to the even
			// one.
			return Convert.ToInt32(value);
		case TypeCode.String:
			return MathHelper2.ToInt32OrDefault(value, defaultValue);
		case TypeCode.DateTime:
		{
			DateTime date = Convert.ToDateTime(value);
			return LabelLayout2.ToSerialDate(date, date1904);
		}
		case TypeCode.Decimal:
			return MathHelper2.ToInt32OrDefault(value, defaultValue);
		default:
			return MathHelper2.ToInt32OrDefault(value, defaultValue);
		}
	}
}
