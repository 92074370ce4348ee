/*
 * Builds the tick and category positions for a chart axis. GenerateTickValues fills a list with
 * evenly stepped numeric ticks, largest first, then trims or extends the ends against the given
 * bounds. LayoutItems passes value axes to ApplyLayout. For category axes it numbers the
 * categories from 1, sets each series value's position to its 1-based index and fixes the axis
 * range and units. CollectSeriesValues runs first inside LayoutItems and may switch an Automatic
 * axis to Time, which sends the layout to FillFilteredRecords instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutCalculator
{
	/// <summary>
	/// Threshold for the end-adjustment ratios in GenerateTickValues: a ratio at or below it drops
	/// the extra end tick, and a ratio above it adds one.
	/// </summary>
	private const double LimitRatio = 0.9523809523809523;

	/// <summary>
	/// Mode 1 steps down from maximum, mode 2 steps up from minimum, and any other mode steps
	/// outward from zero both ways; every mode leaves the list largest first. adjustFirst acts on
	/// the top end and adjustLast on the bottom end.
	/// </summary>
	private static void GenerateTickValues(AxisScale axis, int mode, double step, double minimum, double maximum, ArrayList values, double lowerBound, double upperBound, bool adjustFirst, bool adjustLast, bool skipDataCheck)
	{
		ChartData2 data = axis.GetChartData();
		IsDataValid(axis.GetChartData());
		values.Clear();
		if (mode == 1)
		{
			double value = maximum;
			int digits = MathUtil2.GetDecimalDigits(step);
			// The loop adds at most one tick below minimum. Ignoring normalization, maximum 10,
			// minimum 1 and step 2.5 give 10, 7.5, 5, 2.5, 0; the loop stops before -2.5 because 1
			// - (-2.5) is not below 2.5.
			while (value >= minimum || minimum - value < step)
			{
				value = MathUtil2.ScaleByExponent(value, digits);
				// Without adjustLast, a tick below the axis minimum is replaced by that minimum.
				if (!adjustLast && value < axis.GetMinimum())
				{
					values.Add(axis.GetMinimum());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			if (adjustLast)
			{
				// Sentinel used only when the loop added nothing.
				double last = 2147483647.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				// If the bottom tick lies more than a step from upperBound, a step is added back
				// and the ratio of distances from maximum decides whether the bottom tick is
				// dropped. Otherwise a ratio above LimitRatio appends one tick a step lower. A
				// zero tick is left alone.
				if (upperBound - last > step && last != 0.0)
				{
					last += step;
					if ((upperBound - maximum) / (last - maximum) <= LimitRatio)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((upperBound - maximum) / (last - maximum) > LimitRatio && last != 0.0)
				{
					values.Add(MathUtil2.ScaleByExponent(last - step, digits));
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathUtil2.GetDecimalDigits(step);
			// Mirrors mode 1: ticks ascend from minimum and may overshoot maximum by up to one
			// step.
			while (value <= maximum || value < maximum + step)
			{
				value = MathUtil2.ScaleByExponent(value, digits);
				if (!adjustFirst && value > axis.GetMaximum())
				{
					values.Add(axis.GetMaximum());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			if (adjustFirst)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (last - lowerBound > step && last != 0.0)
				{
					last -= step;
					if ((lowerBound - minimum) / (last - minimum) <= LimitRatio)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((lowerBound - minimum) / (last - minimum) > LimitRatio && last != 0.0)
				{
					values.Add(MathUtil2.ScaleByExponent(last + step, digits));
				}
			}
			// Reversed so that mode 2 also ends largest first.
			values.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathUtil2.GetDecimalDigits(step);
			// Example: maximum 5, minimum -3, step 2 gives 0, 2, 4, 6 here, and after the reversal
			// and the negative loop the list is 6, 4, 2, 0, -2, -4.
			while (value <= maximum || value - maximum < step)
			{
				value = MathUtil2.ScaleByExponent(value, digits);
				values.Add(value);
				value += step;
			}
			if (adjustFirst)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				// Here the ratios are measured from the opposite bound, and no zero test guards
				// the adjustment.
				if (last - lowerBound > step)
				{
					last -= step;
					if ((lowerBound - upperBound) / (last - upperBound) <= LimitRatio)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((lowerBound - upperBound) / (last - upperBound) > LimitRatio)
				{
					values.Add(MathUtil2.ScaleByExponent(last + step, digits));
				}
			}
			values.Reverse();
			// Negative ticks start one step below zero, so the list stays descending and zero
			// appears once.
			value = 0.0 - step;
			while (value >= minimum || minimum - value < step)
			{
				value = MathUtil2.ScaleByExponent(value, digits);
				values.Add(value);
				value -= step;
			}
			if (adjustLast)
			{
				double last = 2147483647.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (upperBound - last > step)
				{
					last += step;
					if ((upperBound - lowerBound) / (last - lowerBound) <= LimitRatio)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((upperBound - lowerBound) / (last - lowerBound) > LimitRatio)
				{
					values.Add(MathUtil2.ScaleByExponent(last - step, digits));
				}
			}
		}
		// Lists with fewer than two ticks are returned as they are.
		if (values.Count < 2)
		{
			return;
		}
		if (skipDataCheck || IsDataValid(data))
		{
			// Drops the top tick when there are more than three ticks, adjustFirst is set, the
			// tick is nonzero and it is at least a step above lowerBound.
			if ((double)values[0] >= lowerBound + step && (double)values[0] != 0.0 && adjustFirst && values.Count > 3)
			{
				values.RemoveAt(0);
			}
		}
		if (skipDataCheck || IsDataValid(data))
		{
			double lastValue = (double)values[values.Count - 1];
			// Same trim for the bottom tick, measured against upperBound and gated by adjustLast.
			if (lastValue <= upperBound - step && lastValue != 0.0 && adjustLast && values.Count > 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
	}

	/// <summary>
	/// Fills values with tick positions and sets the axis range and units. The kind and the axis
	/// flags choose between a value layout, a time layout and numbered categories.
	/// </summary>
	internal static void LayoutItems(RenderContext3 context, AxisScale axis, ArrayList values, Rectangle bounds, TokenKind3 kind, SeriesCollection seriesCollection, bool flag)
	{
		values.Clear();
		ChartData2 data = axis.GetChartData();
		int maxCount = MaxChildCount((IList)seriesCollection.GetItems());
		// Non-category axes for terminator kinds clear any fixed range and take it from the series
		// extremes.
		if (IsTerminatorToken(kind) && !axis.IsCategory)
		{
			axis.ClearMinimum();
			axis.ClearMaximum();
			double minimum;
			double maximum;
			bool hasBounds = TryGetExtremes((IList)seriesCollection.GetItems(), out minimum, out maximum, axis);
			ApplyLayout(context, axis, maximum, minimum, hasBounds, values, kind, bounds, true, seriesCollection.GetItem(0));
			return;
		}
		SeriesCollection numericSeries = new SeriesCollection(data);
		SeriesCollection categorySeries = new SeriesCollection(data);
		double numericMaximum = 0.0;
		// Scatter series are kept apart on a category axis, and their rounded-up maximum can
		// extend the range. For example, 5 categories and a scatter maximum of 7.2 give an axis
		// maximum of 8 and, without labels, ticks 1 to 8.
		if (axis.IsCategory)
		{
			foreach (ChartSeries2 series in seriesCollection)
			{
				if (series.GetKind() != TokenKind3.Scatter)
				{
					categorySeries.Add(series);
				}
				else
				{
					numericSeries.Add(series);
				}
			}
			axis.ClearMinimum();
			axis.ClearMaximum();
			double numericMinimum;
			TryGetExtremes((IList)numericSeries.GetItems(), out numericMinimum, out numericMaximum, axis);
			numericMaximum = Math.Ceiling(numericMaximum);
		}
		else
		{
			categorySeries = seriesCollection;
		}
		// Must run before the direction test below, because it may switch an Automatic axis to
		// Time.
		CollectSeriesValues(axis);
		if (axis.GetDirection() == Direction.Time)
		{
			FillFilteredRecords(context, axis, bounds, kind, categorySeries, flag);
			return;
		}
		ArrayList labels;
		// A nonzero category type selects the secondary label set.
		if (axis.GetCategoryType() != 0)
		{
			labels = data.GetCategories().GetSecondaryLabels();
		}
		else
		{
			labels = data.GetCategories().GetLabels();
		}
		if (labels.Count > 0)
		{
			// Label values are capped at maxCount, and each value's 1-based index matches the
			// range of 1 to maxCount set below.
			for (int index = 0; index < labels.Count && index < maxCount; index++)
			{
				LabelItem label = (LabelItem)labels[index];
				values.Add(label.GetValue());
			}
			for (int seriesIndex = 0; seriesIndex < categorySeries.Count; seriesIndex++)
			{
				ChartSeries2 series = categorySeries.GetItem(seriesIndex);
				for (int valueIndex = 0; valueIndex < series.GetValues().Count; valueIndex++)
				{
					series.GetValues().GetItem(valueIndex).SetPosition((double)(valueIndex + 1));
				}
			}
		}
		else if (kind == TokenKind3.Radar)
		{
			// Radar counts the first series' category values, needs at least one category series,
			// and leaves value positions unchanged.
			for (int number = 1; number <= categorySeries.GetItem(0).GetCategoryValues().Count; number++)
			{
				values.Add(number);
				// Each generated number also gets a label with no text appended to the label list.
				labels.Add(new LabelItem(null, number));
			}
		}
		else
		{
			for (int number = 1; number <= maxCount; number++)
			{
				values.Add(number);
				labels.Add(new LabelItem(null, number));
			}
			if (axis.IsCategory)
			{
				for (int number = maxCount + 1; number <= numericMaximum; number++)
				{
					values.Add(number);
					labels.Add(new LabelItem(null, number));
				}
			}
			for (int seriesIndex = 0; seriesIndex < categorySeries.Count; seriesIndex++)
			{
				ChartSeries2 series = categorySeries.GetItem(seriesIndex);
				for (int valueIndex = 0; valueIndex < series.GetValues().Count; valueIndex++)
				{
					series.GetValues().GetItem(valueIndex).SetPosition((double)(valueIndex + 1));
				}
			}
		}
		// Categories start at 1, with a major unit of 1 and a minor unit of 0.5.
		axis.SetMinimum(1.0);
		if (axis.IsCategory)
		{
			axis.SetMaximum(maxCount > numericMaximum ? maxCount : numericMaximum);
		}
		else
		{
			axis.SetMaximum((double)maxCount);
		}
		axis.SetMajorUnit(1.0);
		axis.SetMinorUnit(axis.GetMajorUnit() / 2.0);
	}

	/// <summary>
	/// Switches an Automatic axis to Time when its single-level labels look like dates. The first
	/// label must carry a date number format, and every later visible label must hold a Boolean,
	/// Int32, Double or DateTime value.
	/// </summary>
	private static void CollectSeriesValues(AxisScale axis)
	{
		if (axis.GetDirection() != Direction.Automatic)
		{
			return;
		}
		ChartData2 data = axis.GetChartData();
		ArrayList labels;
		ArrayList[] labelLevels;
		if (axis.GetCategoryType() != 0)
		{
			labels = data.GetCategories().GetSecondaryLabels();
			labelLevels = data.GetCategories().GetSecondaryLabelLevels();
		}
		else
		{
			labels = data.GetCategories().GetLabels();
			labelLevels = data.GetCategories().GetLabelLevels();
		}
		// Multi-level labels keep the axis direction unchanged.
		if (labelLevels != null)
		{
			return;
		}
		if (labels.Count <= 0)
		{
			return;
		}
		LabelItem first = (LabelItem)labels[0];
		if (!first.HasNumberFormat() || !IsDateFormat(first.GetNumberFormat()))
		{
			return;
		}
		bool allDates = true;
		// Starts at 1, so the first label's value is not type-checked, and a lone date-formatted
		// label is enough.
		for (int index = 1; index < labels.Count; index++)
		{
			LabelItem item = (LabelItem)labels[index];
			if (item.IsHidden())
			{
				continue;
			}
			object value = item.GetValue();
			// A null or empty value in any visible label keeps the current direction.
			if (value == null || value.Equals(""))
			{
				allDates = false;
				break;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			bool isSupported = typeCode == TypeCode.Boolean || typeCode == TypeCode.Int32 || typeCode == TypeCode.Double || typeCode == TypeCode.DateTime;
			if (!isSupported)
			{
				allDates = false;
				break;
			}
		}
		if (allDates)
		{
			axis.SetDirection(Direction.Time);
		}
	}
}
