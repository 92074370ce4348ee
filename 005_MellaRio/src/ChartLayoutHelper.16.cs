/*
 * Lays out chart axes: LayoutTicks fills a list of rounded tick values from highest to lowest,
 * adding or trimming end ticks to fit the data. LayoutNodes prepares a category axis by building
 * labels, numbering point X values and setting the range's limits, interval and offset. Before
 * reading categories, LayoutNodes calls BuildSegments, which may turn an Auto scale into a Date
 * scale that BuildSeries then handles.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
	/// <summary>
	/// Mode 1 steps down from upperBound, mode 2 steps up from lowerBound and then reverses, and
	/// any other mode steps outward from zero both ways. Each value is rounded to the step's
	/// decimal digits.
	/// </summary>
	private static void LayoutTicks(ValueRange range, int mode, double step, double lowerBound, double upperBound, ArrayList ticks, double dataMaximum, double dataMinimum, bool autoMaximum, bool autoMinimum, bool forceTrim)
	{
		ChartModel2 model = range.GetModel();
		IsSkippableToken(range.GetModel());
		Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		ticks.Clear();
		if (mode == 1)
		{
			double value = upperBound;
			int digits = MathHelper2.GetDecimalDigits(step);
			// The loop also admits the first value less than a step below lowerBound. For bounds 1
			// and 10 with step 2 this gives 10, 8, 6, 4, 2, 0.
			while (value >= lowerBound || lowerBound - value < step)
			{
				value = MathHelper2.RoundTo(value, digits);
				// With a fixed minimum, a tick below the minimum limit is replaced by that limit.
				if (!autoMinimum && value < range.GetMinimumLimit())
				{
					ticks.Add(range.GetMinimumLimit());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (autoMinimum)
			{
				double lowest = 2.147483647E+09;
				if (ticks.Count > 0)
				{
					lowest = (double)ticks[ticks.Count - 1];
				}
				// If the lowest tick lies more than a step below the data, it is dropped when the
				// data fills no more than the threshold fraction of the span from upperBound to
				// the next tick up. Otherwise, if the data passes that fraction, one more tick is
				// added below. A zero tick is left alone.
				if (dataMinimum - lowest > step && lowest != 0.0)
				{
					lowest += step;
					if ((dataMinimum - upperBound) / (lowest - upperBound) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - upperBound) / (lowest - upperBound) > 0.9523809523809523 && lowest != 0.0)
				{
					value = MathHelper2.RoundTo(lowest - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = lowerBound;
			int digits = MathHelper2.GetDecimalDigits(step);
			while (value <= upperBound || value < upperBound + step)
			{
				value = MathHelper2.RoundTo(value, digits);
				if (!autoMaximum && value > range.GetMaximumLimit())
				{
					ticks.Add(range.GetMaximumLimit());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (autoMaximum)
			{
				double highest = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				// For example, bounds 0 and 10 with step 2 and a data maximum of 9.8 give ticks 0
				// to 10. Because 9.8 / 10 = 0.98 is above the threshold, 12 is appended.
				if (highest - dataMaximum > step && highest != 0.0)
				{
					highest -= step;
					if ((dataMaximum - lowerBound) / (highest - lowerBound) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - lowerBound) / (highest - lowerBound) > 0.9523809523809523 && highest != 0.0)
				{
					value = MathHelper2.RoundTo(highest + step, digits);
					ticks.Add(value);
				}
			}
			// Reversing puts the highest tick first, as in mode 1.
			ticks.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathHelper2.GetDecimalDigits(step);
			while (value <= upperBound || value - upperBound < step)
			{
				value = MathHelper2.RoundTo(value, digits);
				ticks.Add(value);
				value += step;
			}
			// Here the fit ratios are measured from the opposite data extreme, and zero ticks get
			// no exception.
			if (autoMaximum)
			{
				double highest = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				if (highest - dataMaximum > step)
				{
					highest -= step;
					if ((dataMaximum - dataMinimum) / (highest - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (highest - dataMinimum) > 0.9523809523809523)
				{
					value = MathHelper2.RoundTo(highest + step, digits);
					ticks.Add(value);
				}
			}
			ticks.Reverse();
			// Starting at -step keeps zero from being added twice while the list stays descending.
			value = 0.0 - step;
			while (value >= lowerBound || lowerBound - value < step)
			{
				value = MathHelper2.RoundTo(value, digits);
				ticks.Add(value);
				value -= step;
			}
			if (autoMinimum)
			{
				double lowest = 2.147483647E+09;
				if (ticks.Count > 0)
				{
					lowest = (double)ticks[ticks.Count - 1];
				}
				if (dataMinimum - lowest > step)
				{
					lowest += step;
					if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) > 0.9523809523809523)
				{
					value = MathHelper2.RoundTo(lowest - step, digits);
					ticks.Add(value);
				}
			}
		}
		if (ticks.Count < 2)
		{
			return;
		}
		// When forceTrim is set or IsSkippableToken holds, an automatic, nonzero end tick at least
		// a step beyond the data is removed while more than three ticks remain. In the mode 2
		// example, 12 >= 11.8, so 12 would be removed again. The top check runs first, so the
		// bottom check sees the shortened list.
		if ((forceTrim || IsSkippableToken(model)) && (double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && autoMaximum && ticks.Count > 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || IsSkippableToken(model)) && (double)ticks[ticks.Count - 1] <= dataMinimum - step && (double)ticks[ticks.Count - 1] != 0.0 && autoMinimum && ticks.Count > 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// Overwrites labels and the range settings, and gives series points 1-based X positions.
	/// </summary>
	internal static void LayoutNodes(RenderContext context, ValueRange range, ArrayList labels, Rectangle bounds, TokenKind kind, SeriesCollection seriesList, bool flag)
	{
		labels.Clear();
		ChartModel2 model = range.GetModel();
		int maxOffset = FindMaxOffset(seriesList.GetItems());
		// A value axis that is not combined takes its limits from the data extremes, and nothing
		// below runs.
		if (IsValueAxisKind(kind) && !range.IsCombined)
		{
			range.ClearMinimum();
			range.ClearMaximum();
			double minimum;
			double maximum;
			bool found = TryGetExtremes(seriesList.GetItems(), out minimum, out maximum, range);
			ApplyLayoutConstraints(context, range, maximum, minimum, found, labels, kind, bounds, true, seriesList.GetItem(0));
			return;
		}
		SeriesCollection scatterSeries = new SeriesCollection(model);
		SeriesCollection otherSeries = new SeriesCollection(model);
		double maxX = 0.0;
		// Scatter series keep their own X values. Their largest X, rounded up, only extends the
		// numbered labels.
		if (range.IsCombined)
		{
			foreach (DataSeries series in seriesList)
			{
				if (series.GetKind() != TokenKind.Scatter)
				{
					otherSeries.Add(series);
				}
				else
				{
					scatterSeries.Add(series);
				}
			}
			range.ClearMinimum();
			range.ClearMaximum();
			double minX;
			TryGetExtremes(scatterSeries.GetItems(), out minX, out maxX, range);
			maxX = Math.Ceiling(maxX);
		}
		else
		{
			otherSeries = seriesList;
		}
		// This must run before the Date check, because it can switch the scale to Date.
		BuildSegments(range);
		if (range.GetScaleKind() == ScaleKind2.Date)
		{
			BuildSeries(context, range, bounds, kind, otherSeries, flag);
			return;
		}
		ArrayList items;
		if ((int)range.GetAxisGroup() == 0)
		{
			items = model.GetCategoryData().GetPrimaryItems();
		}
		else
		{
			items = model.GetCategoryData().GetSecondaryItems();
		}
		if (items.Count > 0)
		{
			// At most maxOffset category labels are taken.
			for (int index = 0; index < items.Count && index < maxOffset; index++)
			{
				SeriesItem item = (SeriesItem)items[index];
				labels.Add(item.GetValue());
			}
			for (int seriesIndex = 0; seriesIndex < otherSeries.Count; seriesIndex++)
			{
				DataSeries series = otherSeries.GetItem(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
				{
					series.GetPoints().GetPoint(pointIndex).SetXValue((double)(pointIndex + 1));
				}
			}
		}
		else if (kind == TokenKind.Line)
		{
			// With no categories, a Line chart numbers its labels by the value count of the first
			// entry and leaves point X values unchanged.
			for (int number = 1; number <= otherSeries.GetEntry(0).GetValues().Count; number++)
			{
				labels.Add(number);
				SeriesItem item = new SeriesItem(null, number);
				items.Add(item);
			}
		}
		else
		{
			// For a combined range the labels continue to maxX. For example, maxOffset 5 and a
			// scatter maximum of 7.3 (rounded up to 8) give labels 1 to 8.
			for (int number = 1; number <= maxOffset; number++)
			{
				labels.Add(number);
				SeriesItem item = new SeriesItem(null, number);
				items.Add(item);
			}
			if (range.IsCombined)
			{
				for (int number = maxOffset + 1; number <= maxX; number++)
				{
					labels.Add(number);
					SeriesItem item = new SeriesItem(null, number);
					items.Add(item);
				}
			}
			for (int seriesIndex = 0; seriesIndex < otherSeries.Count; seriesIndex++)
			{
				DataSeries series = otherSeries.GetItem(seriesIndex);
				for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
				{
					series.GetPoints().GetPoint(pointIndex).SetXValue((double)(pointIndex + 1));
				}
			}
		}
		if (!range.IsCombined)
		{
			range.SetMinimum(1.0);
			range.SetMaximum((double)maxOffset);
		}
		else
		{
			range.SetMinimum(1.0);
			range.SetMaximum(maxOffset > maxX ? maxOffset : maxX);
		}
		range.SetInterval(1.0);
		// The offset is derived from the interval, so the interval must be set first.
		range.SetOffset(range.GetInterval() / 2.0);
	}

	/// <summary>
	/// Nothing changes for a scale kind other than Auto, for grouped or empty categories, or when
	/// the first item's number format is absent or fails ContainsMarker.
	/// </summary>
	private static void BuildSegments(ValueRange range)
	{
		if (range.GetScaleKind() != ScaleKind2.Auto)
		{
			return;
		}
		ChartModel2 model = range.GetModel();
		ArrayList items;
		ArrayList[] groups;
		if ((int)range.GetAxisGroup() == 0)
		{
			items = model.GetCategoryData().GetPrimaryItems();
			groups = model.GetCategoryData().GetPrimaryGroups();
		}
		else
		{
			items = model.GetCategoryData().GetSecondaryItems();
			groups = model.GetCategoryData().GetSecondaryGroups();
		}
		if (groups != null)
		{
			return;
		}
		if (items.Count <= 0)
		{
			return;
		}
		SeriesItem first = (SeriesItem)items[0];
		if (!first.HasNumberFormat() || !ContainsMarker(first.GetNumberFormat()))
		{
			return;
		}
		bool allNumeric = true;
		// The first item is judged only by its format. Blank items are skipped. A null or empty
		// value, or a value type other than Boolean, Int32, Double or DateTime, ends the scan and
		// leaves the scale as it was.
		for (int index = 1; index < items.Count; index++)
		{
			SeriesItem item = (SeriesItem)items[index];
			if (item.IsBlank())
			{
				continue;
			}
			bool isEmpty = false;
			if (item.GetValue() == null)
			{
				isEmpty = true;
			}
			else if (item.GetValue().Equals(""))
			{
				isEmpty = true;
			}
			if (isEmpty)
			{
				allNumeric = false;
				break;
			}
			bool isNumeric = false;
			TypeCode typeCode = Type.GetTypeCode(item.GetValue().GetType());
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
				allNumeric = false;
				break;
			}
		}
		if (allNumeric)
		{
			range.SetScaleKind(ScaleKind2.Date);
		}
	}
}
