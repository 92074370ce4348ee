/*
 * Derives an axis minimum and maximum from a list of DataSeries and reports whether any data fed
 * them. ComputeThresholds sorts the caller's list in place and indexes element 0, so the list must
 * be non-empty. It picks one of three strategies from the first series after sorting: running sums
 * per point index, separate positive and negative column sums, or percentages of each column's
 * absolute total. Without either flag, it takes a plain min/max over every value. ComputeRange
 * instead widens per-series value ranges by segment extents and lets the axis override either end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial struct AxisLayout
{
	private static bool ComputeThresholds(ArrayList seriesList, out double minimum, out double maximum)
	{
		// Stays false unless some point is actually read, so callers can tell an empty result from
		// a real 0..0 range.
		bool result = false;
		SeriesComparer comparer = new SeriesComparer();
		// The sort runs first because the inner loops break at the first series failing paf() or
		// pah(), so later series are skipped.
		seriesList.Sort(comparer);
		minimum = 0.0;
		maximum = 0.0;
		DataSeries firstSeries = (DataSeries)seriesList[0];
		if (firstSeries.paf())
		{
			if (firstSeries.pag())
			{
				// Both bounds follow the running total after each series is added, not only the
				// column total. For column values 3, -5, 2 the sums are 3, -2, 0, giving minimum
				// -2 and maximum 3.
				int pointCount = MaxChildCount(seriesList);
				bool first = true;
				for (int index = 0; index < pointCount; index++)
				{
					double sum = 0.0;
					for (int i = 0; i < seriesList.Count; i++)
					{
						DataSeries series = (DataSeries)seriesList[i];
						if (!series.paf())
						{
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(index);
						if (point == null || point.__n844e20388dd97f9e974f1348())
						{
							continue;
						}
						sum += point.__nf49f21b85715087a7275ff65();
						if (first)
						{
							first = false;
							result = true;
							minimum = sum;
							maximum = sum;
						}
						else
						{
							if (sum < minimum)
							{
								minimum = sum;
							}
							if (sum > maximum)
							{
								maximum = sum;
							}
						}
					}
				}
			}
			else
			{
				// Kind 1 (only positives) lets the first value set the minimum, and kind 2 (only
				// negatives) lets it set the maximum. The opposite bound stays at 0, and kind 3
				// keeps 0 in both bounds.
				int kind = Classify(seriesList);
				int pointCount = MaxChildCount(seriesList);
				bool first = true;
				for (int index = 0; index < pointCount; index++)
				{
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					bool hasPositive = false;
					bool hasNegative = false;
					bool firstInColumn = true;
					for (int i = 0; i < seriesList.Count; i++)
					{
						DataSeries series = (DataSeries)seriesList[i];
						if (!series.paf())
						{
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(index);
						if (point == null || point.__n844e20388dd97f9e974f1348())
						{
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						if (first)
						{
							first = false;
							firstInColumn = false;
							result = true;
							if (kind == 1)
							{
								minimum = value;
							}
							else if (kind == 2)
							{
								maximum = value;
							}
						}
						else if (firstInColumn)
						{
							firstInColumn = false;
							if (kind == 1 && value < minimum)
							{
								minimum = value;
							}
							else if (kind == 2 && value > maximum)
							{
								maximum = value;
							}
						}
						if (value < 0.0)
						{
							hasNegative = true;
							negativeSum += value;
						}
						if (value > 0.0)
						{
							hasPositive = true;
							positiveSum += value;
						}
					}
					// Positives and negatives are summed apart. Column 4, -1, 6 gives positiveSum
					// 10 and negativeSum -1, so mixed signs never cancel.
					if (hasNegative && negativeSum < minimum)
					{
						minimum = negativeSum;
					}
					if (hasPositive && positiveSum > maximum)
					{
						maximum = positiveSum;
					}
				}
			}
		}
		else if (firstSeries.pah())
		{
			// Both bounds start at 0.0 and only widen, so this range always contains zero. The
			// result is true even if every point is null.
			result = true;
			if (firstSeries.ᜭ())
			{
				int pointCount = MaxChildCount(seriesList);
				for (int index = 0; index < pointCount; index++)
				{
					double runningSum = 0.0;
					double totalAbsolute = 0.0;
					double lowestSum = 0.0;
					double highestSum = 0.0;
					for (int i = 0; i < seriesList.Count; i++)
					{
						DataSeries series = (DataSeries)seriesList[i];
						if (!series.pah())
						{
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(index);
						if (point == null)
						{
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						runningSum += value;
						totalAbsolute += Math.Abs(value);
						if (runningSum < lowestSum)
						{
							lowestSum = runningSum;
						}
						if (runningSum > highestSum)
						{
							highestSum = runningSum;
						}
					}
					// Columns whose absolute total is zero are skipped to avoid dividing by zero.
					// The int cast truncates toward zero. Values 3, -1 give running sums 3 then 2
					// over a total of 4, so the maximum is 75 and the minimum stays 0.
					if (totalAbsolute != 0.0)
					{
						int percent = (int)(100.0 * lowestSum / totalAbsolute);
						if (percent < minimum)
						{
							minimum = percent;
						}
						percent = (int)(100.0 * highestSum / totalAbsolute);
						if (percent > maximum)
						{
							maximum = percent;
						}
					}
				}
			}
			else
			{
				int pointCount = MaxChildCount(seriesList);
				for (int index = 0; index < pointCount; index++)
				{
					double totalAbsolute = 0.0;
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					for (int i = 0; i < seriesList.Count; i++)
					{
						DataSeries series = (DataSeries)seriesList[i];
						if (!series.pah())
						{
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(index);
						if (point == null)
						{
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						totalAbsolute += Math.Abs(value);
						if (value < 0.0)
						{
							negativeSum += value;
						}
						if (value > 0.0)
						{
							positiveSum += value;
						}
					}
					// With values 3, -1 the negative share is -25 and the positive share is 75.
					if (totalAbsolute != 0.0)
					{
						if ((int)(100.0 * negativeSum / totalAbsolute) < minimum)
						{
							minimum = (int)(100.0 * negativeSum / totalAbsolute);
						}
						if ((int)(100.0 * positiveSum / totalAbsolute) > maximum)
						{
							maximum = (int)(100.0 * positiveSum / totalAbsolute);
						}
					}
				}
			}
		}
		else
		{
			bool first = true;
			for (int i = 0; i < seriesList.Count; i++)
			{
				sprἢ values = ((DataSeries)seriesList[i]).ᜏ();
				for (int j = 0; j < values.Count; j++)
				{
					var item = values.ᜀ(j);
					// Items flagged by ᜀ() are ignored entirely. Items flagged by ᜄ() count as
					// data but add no value, and null items count as 0.0.
					if (item != null && item.ᜀ())
					{
						continue;
					}
					if (item != null && item.ᜄ())
					{
						result = true;
						continue;
					}
					double value = (item != null) ? item.ᜎ() : 0.0;
					if (first)
					{
						minimum = value;
						maximum = value;
						result = true;
						first = false;
					}
					else
					{
						if (value < minimum)
						{
							minimum = value;
						}
						if (value > maximum)
						{
							maximum = value;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 1 when only positive values occur, 2 when only negative values occur, and 3
	/// otherwise. Zeros count as neither, so all-zero or empty data gives 3.
	/// </summary>
	internal static int Classify(ArrayList seriesList)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int i = 0; i < seriesList.Count; i++)
		{
			sprἢ values = ((DataSeries)seriesList[i]).ᜏ();
			for (int j = 0; j < values.Count; j++)
			{
				if (values.ᜀ(j) == null)
				{
					continue;
				}
				double value = values.ᜀ(j).ᜎ();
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

	private static bool ComputeRange(IList seriesList, out double minimum, out double maximum, sprᤲ axis)
	{
		// Integer extremes serve as sentinels. With an empty list they survive unless the axis
		// overrides them below.
		minimum = int.MaxValue;
		maximum = int.MinValue;
		for (int i = 0; i < seriesList.Count; i++)
		{
			DataSeries series = (DataSeries)seriesList[i];
			sprἢ values = series.ᜏ();
			double low = int.MaxValue;
			double high = int.MinValue;
			bool flag = true;
			for (int j = 0; j < values.Count; j++)
			{
				if (values.ᜀ(j) != null && !values.ᜀ(j).ᜁ())
				{
					double value = values.ᜀ(j).ᜉ();
					if (flag)
					{
						low = value;
						high = value;
						flag = false;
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
			}
			// A series with no qualifying values contributes the range 0..0, which pulls the
			// overall range to include zero.
			if (flag)
			{
				low = 0.0;
				high = 0.0;
			}
			// Only the largest extents among segments passing segment.ᜆ().ᜂ() are kept. Values
			// 2..8 with a plus extent of 1 and a minus extent of 3 widen to -1..9.
			double plusExtent = 0.0;
			double minusExtent = 0.0;
			for (int k = 0; k < series.ᜈ().Count; k++)
			{
				Segment segment = series.ᜈ().ᜁ(k);
				if (segment.ᜆ().ᜂ())
				{
					if (segment.ᜋ() > plusExtent)
					{
						plusExtent = segment.ᜋ();
					}
					if (segment.ᜂ() > minusExtent)
					{
						minusExtent = segment.ᜂ();
					}
				}
			}
			low -= minusExtent;
			high += plusExtent;
			if (low < minimum)
			{
				minimum = low;
			}
			if (high > maximum)
			{
				maximum = high;
			}
		}
		// Each bound is replaced by the axis value when its flag is false. That value passes
		// through ᜅ first when ᜍ() is true, so the data-derived bound is discarded.
		if (!axis.__n31947bfb9e0da96472aaac41())
		{
			minimum = (axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5());
		}
		if (!axis.__n844e20388dd97f9e974f1348())
		{
			maximum = (axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33());
		}
		return HasDataValues(seriesList);
	}
}
