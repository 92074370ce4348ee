/*
 * Computes the minimum and maximum values that chart series put on an axis. EvaluateTrend picks a
 * mode from flags on the first series after sorting: stacked running sums, separate positive and
 * negative stacks, percent stacks, or a plain scan of every slice. ClassifyOutcome tells whether
 * the values seen are all positive, all negative, or neither, and the separate-stack mode uses
 * that result to seed its bounds. ComputeRange takes per-series extremes, widens them by glyph
 * extents, and then applies the axis's own limits.
 */
using System;
using System.Collections;
internal partial class ArrangeLayoutHelper
{
	/// <summary>
	/// Sorts the caller's list in place with RecordComparer2, so the caller sees the new order. The
	/// list must not be empty, because series[0] is read. The return value is false only when no
	/// branch finds anything to measure.
	/// </summary>
	private static bool EvaluateTrend(ArrayList series, out double min, out double max, AxisRange axis)
	{
		bool found = false;
		RecordComparer2 composite = new RecordComparer2();
		series.Sort(composite);
		min = 0.0;
		max = 0.0;
		ChartData first = (ChartData)series[0];
		// Each stacked loop below breaks at the first series that lacks the flag, so only the
		// leading run of flagged series after sorting counts.
		if (first.mve())
		{
			found = true;
			if (first.mvf())
			{
				// Min and max cover every partial sum at each index. For values 3, -5 and 4 at one
				// index, the totals are 3, -2 and 2, giving min -2 and max 3.
				int count = GetMaxCount(series);
				for (int index = 0; index < count; index++)
				{
					double total = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartData chartData = (ChartData)series[i];
						if (!chartData.mve())
						{
							break;
						}
						DataPoint2 point = chartData.muo().owb(index);
						if (point == null)
						{
							continue;
						}
						double value = axis.__ne7f6c011776e8db7cd330b54() ? point.ydh() : point.__n8527a891e224136950ff32ca();
						if (first.__n8527a891e224136950ff32ca() == TokenKind.Magnitude)
						{
							value = Math.Abs(value);
						}
						total += value;
						// Seeding happens only if series 0 has a point at index 0. Otherwise min
						// and max keep their starting 0.
						if (i == 0 && index == 0)
						{
							min = total;
							max = total;
						}
						else
						{
							if (total < min)
							{
								min = total;
							}
							if (total > max)
							{
								max = total;
							}
						}
					}
				}
			}
			else
			{
				// If ClassifyOutcome returns 1, min is seeded from the first series. If it returns
				// 2, max is seeded from the first series. If it returns 3, both start at 0. For
				// A=[2,5] and B=[3,1], the result is 1, min becomes 2 (the smaller value in A),
				// and max becomes 6 (the positive sum at index 1).
				int outcome = ClassifyOutcome(series, axis);
				int count = GetMaxCount(series);
				for (int index = 0; index < count; index++)
				{
					double positive = 0.0;
					double negative = 0.0;
					bool hasPositive = false;
					bool hasNegative = false;
					for (int i = 0; i < series.Count; i++)
					{
						ChartData chartData = (ChartData)series[i];
						if (!chartData.mve())
						{
							break;
						}
						DataPoint2 point = chartData.muo().owb(index);
						if (point == null)
						{
							continue;
						}
						double value = axis.__ne7f6c011776e8db7cd330b54() ? point.ydh() : point.__n8527a891e224136950ff32ca();
						if (i == 0)
						{
							if (index == 0)
							{
								if (outcome == 1)
								{
									min = value;
								}
								else if (outcome == 2)
								{
									max = value;
								}
							}
							else if (outcome == 1)
							{
								if (value < min)
								{
									min = value;
								}
							}
							else if (outcome == 2 && value > max)
							{
								max = value;
							}
						}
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
			// Both bounds pass through MathHelper.ayid only under the same axis flag that selected
			// ydh() above.
			if (axis.__ne7f6c011776e8db7cd330b54())
			{
				max = MathHelper.ayid(max);
				min = MathHelper.ayid(min);
			}
		}
		else if (first.mvg())
		{
			found = true;
			int count = GetMaxCount(series);
			if (first.mvh())
			{
				// Percent is taken of the absolute total and truncated to int. Lowest and highest
				// start at 0, so zero is always inside the range. For 30, -10 and 20, the running
				// sums are 30, 20 and 40, the total is 60, and the results are 0% and 66%.
				for (int index = 0; index < count; index++)
				{
					double running = 0.0;
					double total = 0.0;
					double lowest = 0.0;
					double highest = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartData chartData = (ChartData)series[i];
						if (!chartData.mvg())
						{
							break;
						}
						DataPoint2 point = chartData.muo().owb(index);
						if (point == null)
						{
							continue;
						}
						double value = point.__n8527a891e224136950ff32ca();
						if (first.__n8527a891e224136950ff32ca() == TokenKind.PercentMagnitude)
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
					// An all-zero index is skipped to avoid dividing by zero.
					if (total != 0.0)
					{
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
			}
			else
			{
				// Negative and positive sums become percents of the absolute total. For 30 and
				// -10, the total is 40, giving -25% and 75%.
				for (int index = 0; index < count; index++)
				{
					double total = 0.0;
					double positive = 0.0;
					double negative = 0.0;
					for (int i = 0; i < series.Count; i++)
					{
						ChartData chartData = (ChartData)series[i];
						if (!chartData.mvg())
						{
							break;
						}
						DataPoint2 point = chartData.muo().owb(index);
						if (point == null)
						{
							continue;
						}
						double value = point.__n8527a891e224136950ff32ca();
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
					if (total != 0.0)
					{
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
		}
		else
		{
			bool isFirst = true;
			for (int i = 0; i < series.Count; i++)
			{
				SliceCollection slices = ((ChartData)series[i]).muo();
				for (int j = 0; j < slices.Count; j++)
				{
					var slice = slices.__n5feceb66ffc86f38d952786c(j);
					// Slices flagged by this call are ignored completely.
					if (slice != null && slice.__n5feceb66ffc86f38d952786c())
					{
						continue;
					}
					// Slices flagged by this call make the result true but add no value.
					if (slice != null && slice.__n4b227777d4dd1fc61c6f884f())
					{
						found = true;
						continue;
					}
					// A null slice counts as 0.
					double value = (slice == null) ? 0.0 : slice.__n8527a891e224136950ff32ca();
					if (isFirst)
					{
						min = value;
						max = value;
						found = true;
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
		return found;
	}
	/// <summary>
	/// Returns 1 when only positive values occur and 2 when only negative values occur. It returns
	/// 3 when both occur or when every value is zero or missing, because zeros are ignored.
	/// </summary>
	internal static int ClassifyOutcome(ArrayList series, AxisRange axis)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int i = 0; i < series.Count; i++)
		{
			SliceCollection points = ((ChartData)series[i]).muo();
			for (int j = 0; j < points.Count; j++)
			{
				DataPoint2 point = points.owb(j);
				if (point == null)
				{
					continue;
				}
				double value = axis.__ne7f6c011776e8db7cd330b54() ? point.ydh() : point.__n8527a891e224136950ff32ca();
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
	private static bool ComputeRange(IList series, out double min, out double max, AxisRange axis)
	{
		// These sentinels stay in place if the list is empty and the axis does not override them.
		min = 2147483647.0;
		max = -2147483648.0;
		for (int i = 0; i < series.Count; i++)
		{
			ChartData chartData = (ChartData)series[i];
			SliceCollection slices = chartData.muo();
			double low = 2147483647.0;
			double high = -2147483648.0;
			bool isFirst = true;
			for (int j = 0; j < slices.Count; j++)
			{
				if (slices.__n5feceb66ffc86f38d952786c(j) != null && !slices.__n5feceb66ffc86f38d952786c(j).__n6b86b273ff34fce19d6b804e())
				{
					double value = slices.__n5feceb66ffc86f38d952786c(j).__n19581e27de7ced00ff1ce50b();
					// The first usable value seeds both bounds. The comparisons that follow then
					// leave them unchanged.
					if (isFirst)
					{
						low = value;
						high = value;
						isFirst = false;
					}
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
			// A series with no usable slice contributes 0 to both bounds.
			if (isFirst)
			{
				low = 0.0;
				high = 0.0;
			}
			double plus = 0.0;
			double minus = 0.0;
			// Only glyphs that pass abkg().ayjj() widen the range, and only by their largest
			// extents. Plus and minus start at 0, so negative extents have no effect. For slices 4
			// and 9, with plus 2 and minus 1, the range becomes 3 to 11.
			for (int k = 0; k < chartData.mup().Count; k++)
			{
				Glyph glyph = chartData.mup().aleq(k);
				if (glyph.abkg().ayjj())
				{
					if (glyph.__nef2d127de37b942baad06145() > plus)
					{
						plus = glyph.__nef2d127de37b942baad06145();
					}
					if (glyph.__nd4735e3a265e16eee03f5971() > minus)
					{
						minus = glyph.__nd4735e3a265e16eee03f5971();
					}
				}
			}
			low -= minus;
			high += plus;
			if (low < min)
			{
				min = low;
			}
			if (high > max)
			{
				max = high;
			}
		}
		// When this flag is false, the axis value replaces the computed min, passed through
		// MathHelper.ayid under the same condition as before.
		if (!axis.__n670671cd97404156226e5079())
		{
			min = (axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4());
		}
		if (!axis.__n59e19706d51d39f66711c265())
		{
			max = (axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c());
		}
		// The bounds are always written, but the return value comes only from AllEntriesVisible.
		return AllEntriesVisible(series);
	}
}
