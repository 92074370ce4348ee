/*
 * Builds the category-axis label list and the axis range for a chart before it is drawn.
 * WriteSeriesCells takes one of several paths. For chart types accepted by IsSpecialCharacter on a
 * non-combined axis, it assigns X values and hands off to LayoutRows. For a combined axis, it
 * splits scatter series from the others. Otherwise it may switch the axis to time labels through
 * ApplyAutoFilter and WriteRowGroups, or it fills labels from the data source's row or column
 * labels or from 1-based indexes and then fixes the minimum, maximum and units. The helpers below
 * decide, from the label items' number format and value types, whether labels qualify for the time
 * path.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLabelLayout
{
	internal static void WriteSeriesCells(RenderContext2 context, AxisScale scale, ArrayList labels, Rectangle bounds, TokenKind chartType, SeriesCollection2 series, bool vertical)
	{
		// labels is an output list owned by the caller, so it is emptied first and every path
		// below only appends to it.
		labels.Clear();
		ChartModel chart = scale.GetChart();
		// groupSize caps how many source labels are copied and sets the axis maximum on the
		// non-combined path.
		int groupSize = LargestGroupSize(series.GetItems());
		if (IsSpecialCharacter(chartType) && !scale.IsCombined)
		{
			double min = 0d;
			double max = 0d;
			FindExtent(series.GetItems(), out min, out max, scale);
			// A line chart whose data spans 0 to 0 gets a major unit of 1.
			if (chartType == TokenKind.Line && min == 0d && max == 0d)
			{
				scale.SetMajorUnit(1d);
			}
			for (int index = 0; index < series.Count; index++)
			{
				DataSeries current = series.GetSeries(index);
				double seriesMin = 0d;
				double seriesMax = 0d;
				SeriesCollection2 single = new SeriesCollection2(chart);
				single.Add(current);
				FindExtent(single.GetItems(), out seriesMin, out seriesMax, scale);
				// A series whose own extent is 0 to 0 gets positional X values, so three points
				// become X 1, 2 and 3.
				if (seriesMin == 0d && seriesMax == 0d)
				{
					DataPointCollection points = current.GetPoints();
					for (int point = 0; point < points.Count; point++)
					{
						points.GetItem(point).SetXValue((double)(point + 1));
					}
				}
			}
			// The bounds are reset so this FindExtent covers every series, including the X values
			// just assigned.
			scale.ResetMinimum();
			scale.ResetMaximum();
			bool found = FindExtent(series.GetItems(), out min, out max, scale);
			// LayoutRows receives max before min.
			LayoutRows(context, scale, max, min, found, labels, chartType, bounds, true, series.GetSeries(0));
			return;
		}

		// On a combined axis, scatter series are kept apart so that their X extent can widen the
		// category range, while the other series keep index-based X values.
		SeriesCollection2 scatterSeries = new SeriesCollection2(chart);
		SeriesCollection2 otherSeries = new SeriesCollection2(chart);
		double maxX = 0d;
		if (scale.IsCombined)
		{
			foreach (DataSeries item in series)
			{
				if (item.GetChartType() != TokenKind.Scatter)
				{
					otherSeries.Add(item);
				}
				else
				{
					scatterSeries.Add(item);
				}
			}
			scale.ResetMinimum();
			scale.ResetMaximum();
			double minX;
			bool found = FindExtent(scatterSeries.GetItems(), out minX, out maxX, scale);
			// maxX is rounded up, so 4.2 becomes 5, and the loop further down then adds
			// whole-number labels up to 5.
			maxX = Math.Ceiling(maxX);
			// For this format code, the whole axis is laid out as a scatter axis and nothing below
			// runs.
			if (scale.GetFormatCode() == RecordTableEnumerator.DecodeString("", 19))
			{
				LayoutRows(context, scale, maxX, minX, found, labels, TokenKind.Scatter, bounds, true, scatterSeries.GetSeries(0));
				return;
			}
		}
		else
		{
			// Without a combined axis every series is treated as a category series, and maxX stays
			// 0.
			otherSeries = series;
		}

		// ApplyAutoFilter may change the label position that is tested on the next line.
		ApplyAutoFilter(scale);
		if (scale.GetLabelPosition() == LabelPosition2.Time)
		{
			WriteRowGroups(context, scale, bounds, chartType, otherSeries, vertical);
			return;
		}

		ArrayList items;
		// A nonzero direction selects row labels; zero selects column labels.
		if (scale.GetDirection() != 0)
		{
			items = chart.GetDataSource().GetRowLabels();
		}
		else
		{
			items = chart.GetDataSource().GetColumnLabels();
		}

		if (items.Count > 0)
		{
			// A label with a number format is converted to date text only when some label in the
			// list is a string; otherwise its raw value is kept.
			bool hasText = HasStringItem(items);
			for (int index = 0; index < items.Count && index < groupSize; index++)
			{
				LabelItem item = (LabelItem)items[index];
				if (item.HasNumberFormat() && hasText)
				{
					// The value is read as an Excel serial number under the chart's 1904
					// date-system flag and then formatted with the item's own number format.
					DateTime date = ShapeGeometry2.FromExcelSerial(Convert.ToDouble(item.GetValue()), chart.IsDate1904());
					string text = NumberFormatter.FormatWithEvaluator(chart.GetEvaluator(), date, item.GetNumberFormat());
					labels.Add(text);
				}
				else
				{
					labels.Add(item.GetValue());
				}
			}
			// Each point's X index becomes its position plus 1, matching the 1-based labels.
			for (int index = 0; index < otherSeries.Count; index++)
			{
				DataSeries current = otherSeries.GetSeries(index);
				for (int point = 0; point < current.GetPoints().Count; point++)
				{
					current.GetPoints().GetPoint(point).SetXIndex((double)(point + 1));
				}
			}
		}
		else if (chartType == TokenKind.Radar)
		{
			// For a radar chart without source labels, there is one numeric label per value of the
			// first series, and a matching LabelItem is added to items.
			for (int index = 1; index <= otherSeries.ItemAt(0).GetValues().Count; index++)
			{
				labels.Add(Convert.ToDouble(index));
				LabelItem item = new LabelItem(null, index);
				items.Add(item);
			}
		}
		else
		{
			// Without source labels, the labels are the numbers 1 to groupSize, so a groupSize of
			// 4 gives 1, 2, 3 and 4.
			for (int index = 1; index <= groupSize; index++)
			{
				labels.Add(Convert.ToDouble(index));
				LabelItem item = new LabelItem(null, index);
				items.Add(item);
			}
			if (scale.IsCombined)
			{
				// On a combined axis the numbering continues up to maxX, so a groupSize of 4 and a
				// maxX of 6 add 5 and 6.
				for (int index = groupSize + 1; index <= maxX; index++)
				{
					labels.Add(Convert.ToDouble(index));
					LabelItem item = new LabelItem(null, index);
					items.Add(item);
				}
			}
			for (int index = 0; index < otherSeries.Count; index++)
			{
				DataSeries current = otherSeries.GetSeries(index);
				for (int point = 0; point < current.GetPoints().Count; point++)
				{
					current.GetPoints().GetPoint(point).SetXIndex((double)(point + 1));
				}
			}
		}

		if (!scale.IsCombined)
		{
			scale.SetMinimum(1d);
			scale.SetMaximum((double)groupSize);
		}
		else
		{
			scale.SetMinimum(1d);
			// The larger of groupSize and maxX wins, so the scatter range is not clipped.
			scale.SetMaximum(groupSize > maxX ? groupSize : maxX);
		}
		scale.SetMajorUnit(1d);
		// The minor unit is always half the major unit, here 0.5.
		scale.SetMinorUnit(scale.GetMajorUnit() / 2d);
	}

	/// <summary>
	/// Returns true at the first label whose value is a string, and false for an empty list.
	/// </summary>
	private static bool HasStringItem(ArrayList items)
	{
		for (int index = 0; index < items.Count; index++)
		{
			LabelItem item = (LabelItem)items[index];
			TypeCode code = Type.GetTypeCode(item.GetValue().GetType());
			if (code == TypeCode.String)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing for multi-level labels or an empty list. An explicit position whose labels fail
	/// the date test is forced to Category, and an Automatic position whose labels pass becomes
	/// Time.
	/// </summary>
	private static void ApplyAutoFilter(AxisScale scale)
	{
		ChartModel chart = scale.GetChart();
		ArrayList items;
		ArrayList[] levels;
		if (scale.GetDirection() != 0)
		{
			items = chart.GetDataSource().GetRowLabels();
			levels = chart.GetDataSource().GetRowLabelLevels();
		}
		else
		{
			items = chart.GetDataSource().GetColumnLabels();
			levels = chart.GetDataSource().GetColumnLabelLevels();
		}
		if (levels != null)
		{
			return;
		}
		if (items.Count == 0)
		{
			return;
		}
		bool matches = ContainsMatchingValue(items, scale.GetLabelPosition());
		if (scale.GetLabelPosition() != LabelPosition2.Automatic)
		{
			if (!matches && items.Count > 0)
			{
				scale.SetLabelPosition(LabelPosition2.Category);
			}
		}
		else if (matches)
		{
			scale.SetLabelPosition(LabelPosition2.Time);
		}
	}

	/// <summary>
	/// A null format gives false, and lowering the case makes the substring tests case-insensitive.
	/// </summary>
	private static bool ContainsMarker(string format)
	{
		if (format == null)
		{
			return false;
		}
		format = format.ToLower();
		if (format.IndexOf(RecordTableEnumerator.DecodeString("", 18)) != -1 || format.IndexOf(RecordTableEnumerator.DecodeString("", 18)) != -1)
		{
			return true;
		}
		if (format.IndexOf(RecordTableEnumerator.DecodeString("", 18)) == -1)
		{
			return false;
		}
		if (format.IndexOf(RecordTableEnumerator.DecodeString("", 18)) != -1)
		{
			return false;
		}
		if (format.IndexOf(RecordTableEnumerator.DecodeString("", 18)) != -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Category position and multi-level labels give false. Otherwise the result follows the same
	/// date test as ApplyAutoFilter, except that an explicit position with no labels also gives
	/// true.
	/// </summary>
	private static bool CanSkipColumn(AxisScale scale)
	{
		if (scale.GetLabelPosition() == LabelPosition2.Category)
		{
			return false;
		}
		ChartModel chart = scale.GetChart();
		ArrayList items;
		ArrayList[] levels;
		if (scale.GetDirection() != 0)
		{
			items = chart.GetDataSource().GetRowLabels();
			levels = chart.GetDataSource().GetRowLabelLevels();
		}
		else
		{
			items = chart.GetDataSource().GetColumnLabels();
			levels = chart.GetDataSource().GetColumnLabelLevels();
		}
		if (levels != null)
		{
			return false;
		}
		bool matches = ContainsMatchingValue(items, scale.GetLabelPosition());
		if (scale.GetLabelPosition() != LabelPosition2.Automatic)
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
	/// The first item must carry a date-style format unless the position is already Time. Excluded
	/// items and items whose text equals a fixed string are skipped. A null, empty or non-bool,
	/// int, double or DateTime value fails the test. For example, an excluded item followed by
	/// 45000.0 gives true, while a list of only excluded items gives false.
	/// </summary>
	private static bool ContainsMatchingValue(ArrayList items, LabelPosition2 position)
	{
		if (items.Count <= 0)
		{
			return false;
		}
		LabelItem first = (LabelItem)items[0];
		bool dateFormatted = first.HasNumberFormat() && ContainsMarker(first.GetNumberFormat());
		if (!dateFormatted && position != LabelPosition2.Time)
		{
			return false;
		}
		bool allSkipped = true;
		for (int index = 0; index < items.Count; index++)
		{
			LabelItem item = (LabelItem)items[index];
			if (item.IsExcluded())
			{
				continue;
			}
			if (item.GetValue() != null && item.GetValue().ToString().Equals(RecordTableEnumerator.DecodeString("", 16)))
			{
				continue;
			}
			allSkipped = false;
			bool blank = false;
			if (item.GetValue() == null)
			{
				blank = true;
			}
			else if (item.GetValue().Equals(""))
			{
				blank = true;
			}
			if (blank)
			{
				return false;
			}
			TypeCode code = Type.GetTypeCode(item.GetValue().GetType());
			if (code == TypeCode.Boolean || code == TypeCode.Int32 || code == TypeCode.Double || code == TypeCode.DateTime)
			{
				continue;
			}
			return false;
		}
		return !allSkipped;
	}

	/// <summary>
	/// Returns true only for the six bar kinds listed, whether flat, stacked or 3D.
	/// </summary>
	private static bool IsSeparatorCode(TokenKind kind)
	{
		switch (kind)
		{
			case TokenKind.Bar:
			case TokenKind.BarStacked:
			case TokenKind.BarPercentStacked:
			case TokenKind.Bar3D:
			case TokenKind.Bar3DStacked:
			case TokenKind.Bar3DPercentStacked:
				return true;
		}
		return false;
	}
}
