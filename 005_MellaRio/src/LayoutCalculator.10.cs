/*
 * Works out the value range a chart axis must cover, from a list of series. TryGetPercentRange
 * sorts the series and then picks a path from the first one. Stacked series use totals per point
 * index, percent-stacked series use shares of the per-index total, and any other series use a
 * plain min and max over the numeric cells. ClassifyCase reports whether the values are all
 * positive, all negative or mixed, and the stacked non-line path uses that to seed its bounds.
 * TryGetExtremes widens each series' range by its largest visible error bars, and fixed axis
 * limits then replace the computed bounds.
 */
using System;
using System.Collections;

internal partial class LayoutCalculator
{
	/// <summary>
	/// The list must hold at least one item, because series[0] is read without a check. The method
	/// returns true when the first series is stacked or percent-stacked, or, in the plain path,
	/// once any non-blank cell is seen.
	/// </summary>
	private static bool TryGetPercentRange(ArrayList series, out double min, out double max, AxisScale scale)
	{
		bool result = false;
		SeriesComparer comparer = new SeriesComparer();
		// Sorting reorders the caller's list in place. The stacked loops below stop at the first
		// series that is not stacked, so the comparer's order decides which series count toward
		// the stack.
		series.Sort(comparer);
		min = 0.0;
		max = 0.0;
		ChartSeries2 first = (ChartSeries2)series[0];
		if (first.IsStacked())
		{
			result = true;
			if (first.IsStackedLine())
			{
				// Within each point index the sum is a running total across the series, and every
				// intermediate total updates the bounds. For example, 3, -5 and 4 give totals 3,
				// -2 and 2, so the range is -2..3.
				int count = MaxChildCount(series);
				for (int index = 0; index < count; index++)
				{
					double sum = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartSeries2 item = (ChartSeries2)series[i];
						if (!item.IsStacked())
						{
							break;
						}
						DataPoint point = item.GetValues().GetSeries(index);
						if (point == null)
						{
							continue;
						}
						double value = scale.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
						// For the magnitude kind the values are made absolute, so the running
						// totals can only grow.
						if (first.GetKind() == TokenKind3.Magnitude)
						{
							value = Math.Abs(value);
						}
						sum += value;
						if (i == 0 && index == 0)
						{
							min = sum;
							max = sum;
						}
						else
						{
							if (sum < min)
							{
								min = sum;
							}
							if (sum > max)
							{
								max = sum;
							}
						}
					}
				}
			}
			else
			{
				// Sign 1 means only positive values and 2 only negative ones. In those cases the
				// first series seeds min (or max) with its own values, so the bound need not reach
				// 0. Mixed data keeps the 0 start.
				int sign = ClassifyCase(series, scale);
				int count = MaxChildCount(series);
				for (int index = 0; index < count; index++)
				{
					double positive = 0.0;
					double negative = 0.0;
					bool hasPositive = false;
					bool hasNegative = false;
					for (int i = 0; i < series.Count; i++)
					{
						ChartSeries2 item = (ChartSeries2)series[i];
						if (!item.IsStacked())
						{
							break;
						}
						DataPoint point = item.GetValues().GetSeries(index);
						if (point == null)
						{
							continue;
						}
						double value = scale.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
						if (i == 0)
						{
							if (index == 0)
							{
								if (sign == 1)
								{
									min = value;
								}
								else if (sign == 2)
								{
									max = value;
								}
							}
							else if (sign == 1)
							{
								if (value < min)
								{
									min = value;
								}
							}
							else if (sign == 2 && value > max)
							{
								max = value;
							}
						}
						// Positive and negative values stack separately, so 3, -5 and 4 reach +7
						// upward and -5 downward.
						if (value < 0.0)
						{
							hasNegative = true;
							negative += value;
						}
						if (value > 0.0)
						{
							hasPositive = true;
							positive += value;
						}
					}
					if (hasNegative && negative < min)
					{
						min = negative;
					}
					if (hasPositive && positive > max)
					{
						max = positive;
					}
				}
			}
			// The stacked totals are passed through MathUtil2.ToLog before returning.
			if (scale.IsLogarithmic())
			{
				max = MathUtil2.ToLog(max);
				min = MathUtil2.ToLog(min);
			}
		}
		else if (first.IsPercentStacked())
		{
			result = true;
			if (first.IsPercentStackedLine())
			{
				int count = MaxChildCount(series);
				for (int index = 0; index < count; index++)
				{
					// Here the running total is a percentage of the sum of absolute values. lowest
					// and highest start at 0, so 0 stays in range. For 3, -5 and 4 the total is 12
					// and the running values are 3, -2 and 2, which give (int)-16.67 = -16 and
					// (int)25 = 25.
					double running = 0.0;
					double total = 0.0;
					double lowest = 0.0;
					double highest = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartSeries2 item = (ChartSeries2)series[i];
						if (!item.IsPercentStacked())
						{
							break;
						}
						DataPoint point = item.GetValues().GetSeries(index);
						if (point == null)
						{
							continue;
						}
						double value = point.GetValue();
						if (first.GetKind() == TokenKind3.PercentMagnitude)
						{
							value = Math.Abs(value);
						}
						running += value;
						total += Math.Abs(value);
						if (running < lowest)
						{
							lowest = running;
						}
						if (running > highest)
						{
							highest = running;
						}
					}
					// An index whose values are all zero or missing is skipped, which avoids
					// dividing by zero.
					if (total == 0.0)
					{
						continue;
					}
					int percent = (int)(100.0 * lowest / total);
					if (percent < min)
					{
						min = percent;
					}
					percent = (int)(100.0 * highest / total);
					if (percent > max)
					{
						max = percent;
					}
				}
			}
			else
			{
				int count = MaxChildCount(series);
				for (int index = 0; index < count; index++)
				{
					double total = 0.0;
					double positive = 0.0;
					double negative = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartSeries2 item = (ChartSeries2)series[i];
						if (!item.IsPercentStacked())
						{
							break;
						}
						DataPoint point = item.GetValues().GetSeries(index);
						if (point == null)
						{
							continue;
						}
						double value = point.GetValue();
						total += Math.Abs(value);
						if (value < 0.0)
						{
							negative += value;
						}
						if (value > 0.0)
						{
							positive += value;
						}
					}
					if (total == 0.0)
					{
						continue;
					}
					// These are the shares of the negative and positive parts. For 3, -5 and 4
					// that is -5/12 and 7/12, which truncate toward zero to -41 and 58.
					if ((int)(100.0 * negative / total) < min)
					{
						min = (int)(100.0 * negative / total);
					}
					if ((int)(100.0 * positive / total) > max)
					{
						max = (int)(100.0 * positive / total);
					}
				}
			}
		}
		else
		{
			bool isFirst = true;
			for (int i = 0; i < series.Count; i++)
			{
				SeriesCollection2 values = ((ChartSeries2)series[i]).GetValues();
				for (int key = 0; key < values.Count; key++)
				{
					// Blank cells are ignored. Text cells add no value but still make the result
					// true. A null cell counts as 0.
					if (values.GetCell(key) != null && values.GetCell(key).IsBlank())
					{
						continue;
					}
					if (values.GetCell(key) != null && values.GetCell(key).IsText())
					{
						result = true;
						continue;
					}
					double value = values.GetCell(key) == null ? 0.0 : values.GetCell(key).GetValue();
					if (isFirst)
					{
						min = value;
						max = value;
						result = true;
						isFirst = false;
					}
					else
					{
						if (value < min)
						{
							min = value;
						}
						if (value > max)
						{
							max = value;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Zero and missing points count as neither sign, so data with no nonzero values returns 3, the
	/// same as mixed data.
	/// </summary>
	internal static int ClassifyCase(ArrayList series, AxisScale scale)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int i = 0; i < series.Count; i++)
		{
			SeriesCollection2 values = ((ChartSeries2)series[i]).GetValues();
			for (int j = 0; j < values.Count; j++)
			{
				DataPoint point = values.GetSeries(j);
				if (point == null)
				{
					continue;
				}
				double value = scale.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
				if (value > 0.0)
				{
					hasPositive = true;
				}
				else if (value < 0.0)
				{
					hasNegative = true;
				}
			}
		}
		if (hasPositive && !hasNegative)
		{
			return 1;
		}
		if (!hasPositive && hasNegative)
		{
			return 2;
		}
		return 3;
	}

	private static bool TryGetExtremes(IList series, out double min, out double max, AxisScale scale)
	{
		// The bounds start at the int limits so that the first series replaces them. A series with
		// no usable cells contributes 0..0.
		min = 2147483647.0;
		max = -2147483648.0;
		for (int i = 0; i < series.Count; i++)
		{
			ChartSeries2 item = (ChartSeries2)series[i];
			SeriesCollection2 values = item.GetValues();
			double low = 2147483647.0;
			double high = -2147483648.0;
			bool empty = true;
			for (int j = 0; j < values.Count; j++)
			{
				if (values.GetCell(j) == null)
				{
					continue;
				}
				if (values.GetCell(j).IsEmpty())
				{
					continue;
				}
				double value = values.GetCell(j).GetNumber();
				if (empty)
				{
					low = value;
					high = value;
					empty = false;
				}
				else
				{
					if (value < low)
					{
						low = value;
					}
					if (value > high)
					{
						high = value;
					}
				}
			}
			if (empty)
			{
				low = 0.0;
				high = 0.0;
			}
			double plus = 0.0;
			double minus = 0.0;
			// Only the largest visible plus and minus amounts widen the range. A series spanning
			// 2..10 with minus 1 and plus 3 becomes 1..13.
			for (int k = 0; k < item.GetErrorBars().Count; k++)
			{
				Element2 bar = item.GetErrorBars().GetItem(k);
				if (bar.GetFormat().IsVisible())
				{
					if (bar.GetPlusValue() > plus)
					{
						plus = bar.GetPlusValue();
					}
					if (bar.GetMinusValue() > minus)
					{
						minus = bar.GetMinusValue();
					}
				}
			}
			low -= minus;
			high += plus;
			if (high > max)
			{
				max = high;
			}
			if (low < min)
			{
				min = low;
			}
		}
		// A fixed axis minimum or maximum replaces the computed bound. On a logarithmic scale it
		// is converted with ToLog first.
		if (!scale.IsMinAuto())
		{
			if (scale.IsLogarithmic())
			{
				min = MathUtil2.ToLog(scale.GetMinValue());
			}
			else
			{
				min = scale.GetMinValue();
			}
		}
		if (!scale.IsMaxAuto())
		{
			if (scale.IsLogarithmic())
			{
				max = MathUtil2.ToLog(scale.GetMaxValue());
			}
			else
			{
				max = scale.GetMaxValue();
			}
		}
		// The return value comes from AllItemsMatchAlt, not from the range found above.
		return AllItemsMatchAlt(series);
	}
}
