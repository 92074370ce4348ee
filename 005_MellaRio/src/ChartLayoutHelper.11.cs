internal partial class ChartLayoutHelper
{
	private static bool TryGetBounds(System.Collections.ArrayList seriesList, out double minimum, out double maximum, ValueRange range)
	{
		bool result = false;
		ByKeyComparer comparer = new ByKeyComparer();
		// Sorts the caller's list in place. The stacked loops below stop at the first series that
		// is not stacked (or not percent-stacked), so which series they include depends on this
		// order.
		seriesList.Sort((System.Collections.IComparer)comparer);
		minimum = 0;
		maximum = 0;
		// The first series after sorting picks the branch. An empty list fails here, because there
		// is no element 0.
		DataSeries firstSeries = (DataSeries)seriesList[0];
		if (firstSeries.IsStacked())
		{
			result = true;
			if (firstSeries.IsCumulative())
			{
				// Cumulative stacking adds each category's values across the series in order. The
				// bounds are the lowest and highest partial sums seen. Example: 3, -5, 4 gives
				// sums 3, -2, 2, so the bounds are -2 and 3.
				int categoryCount = FindMaxOffset((System.Collections.IList)seriesList);
				for (int category = 0; category < categoryCount; category++)
				{
					double sum = 0;
					for (int index = 0; index < seriesList.Count; index++)
					{
						DataSeries series = (DataSeries)seriesList[index];
						if (!series.IsStacked())
						{
							break;
						}
						DataPoint3 point = series.GetSamples().GetSample(category);
						if (point == null)
						{
							continue;
						}
						double value = range.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
						// For the Magnitude kind, values are summed as absolute values, so partial
						// sums never decrease.
						if (firstSeries.GetKind() == TokenKind.Magnitude)
						{
							value = System.Math.Abs(value);
						}
						sum += value;
						if (index == 0 && category == 0)
						{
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
				// In ClassifyCode's result, 1 means every nonzero value is positive, 2 means every
				// one is negative, and 3 means mixed. The first series' values move the minimum
				// only when all are positive and the maximum only when all are negative. Otherwise
				// that bound stays at its starting 0.
				int sign = ClassifyCode(seriesList, range);
				int categoryCount = FindMaxOffset((System.Collections.IList)seriesList);
				for (int category = 0; category < categoryCount; category++)
				{
					double positiveSum = 0;
					double negativeSum = 0;
					bool hasPositive = false;
					bool hasNegative = false;
					for (int index = 0; index < seriesList.Count; index++)
					{
						DataSeries series = (DataSeries)seriesList[index];
						if (!series.IsStacked())
						{
							break;
						}
						DataPoint3 point = series.GetSamples().GetSample(category);
						if (point == null)
						{
							continue;
						}
						double value = range.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
						if (index == 0)
						{
							if (category == 0)
							{
								if (sign == 1)
								{
									minimum = value;
								}
								else if (sign == 2)
								{
									maximum = value;
								}
							}
							else if (sign == 1)
							{
								if (value < minimum)
								{
									minimum = value;
								}
							}
							else if (sign == 2)
							{
								if (value > maximum)
								{
									maximum = value;
								}
							}
						}
						// Positive and negative values pile up separately for each category.
						// Example: 2, -3, 5 gives a positive sum of 7 and a negative sum of -3,
						// which widen the bounds to at least -3..7.
						if (value < 0)
						{
							hasNegative = true;
							negativeSum += value;
						}
						if (value > 0)
						{
							hasPositive = true;
							positiveSum += value;
						}
					}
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
			// The log scale is applied once, to the finished bounds, not to each sum.
			if (range.IsLogarithmic())
			{
				maximum = MathHelper2.ApplyLogScale(maximum);
				minimum = MathHelper2.ApplyLogScale(minimum);
			}
			return result;
		}
		if (!firstSeries.IsPercentStacked())
		{
			// Unstacked series take the plain minimum and maximum over every point. A null point
			// counts as 0 and empty points are skipped. Missing points set the result to true but
			// never move the bounds.
			bool first = true;
			for (int index = 0; index < seriesList.Count; index++)
			{
				SampleCollection samples = ((DataSeries)seriesList[index]).GetSamples();
				for (int position = 0; position < samples.Count; position++)
				{
					double value;
					if (samples.PointAt(position) != null)
					{
						if (samples.PointAt(position).IsEmpty())
						{
							continue;
						}
						if (samples.PointAt(position).IsMissing())
						{
							result = true;
							continue;
						}
						value = samples.PointAt(position).GetValue();
					}
					else
					{
						value = 0;
					}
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
			return result;
		}
		// Percent-stacked bounds start at 0, so the range always includes 0. The result is true
		// even when every category is skipped.
		result = true;
		if (firstSeries.IsPercentCumulative())
		{
			int categoryCount = FindMaxOffset((System.Collections.IList)seriesList);
			// Raw values are used here even on a log range.
			for (int category = 0; category < categoryCount; category++)
			{
				double running = 0;
				double total = 0;
				double lowest = 0;
				double highest = 0;
				for (int index = 0; index < seriesList.Count; index++)
				{
					DataSeries series = (DataSeries)seriesList[index];
					if (!series.IsPercentStacked())
					{
						break;
					}
					DataPoint3 point = series.GetSamples().GetSample(category);
					if (point == null)
					{
						continue;
					}
					double value = point.GetValue();
					if (firstSeries.GetKind() == TokenKind.AbsolutePercent)
					{
						value = System.Math.Abs(value);
					}
					// Example: 30, -50, 20 gives running sums 30, -20, 0, a total of 100, a lowest
					// of -20 and a highest of 30. The category therefore spans -20% to 30%.
					running += value;
					total += System.Math.Abs(value);
					if (running < lowest)
					{
						lowest = running;
					}
					if (running > highest)
					{
						highest = running;
					}
				}
				// A category with no nonzero values is skipped, which avoids dividing by zero.
				if (total == 0)
				{
					continue;
				}
				// The int cast truncates toward zero, so -20.7% becomes -20.
				int percent = (int)(100 * lowest / total);
				if (percent < minimum)
				{
					minimum = percent;
				}
				percent = (int)(100 * highest / total);
				if (percent > maximum)
				{
					maximum = percent;
				}
			}
		}
		else
		{
			// Positive and negative shares are taken separately from the absolute total. Example:
			// 30, -10, 60 gives a total of 100, a negative share of -10% and a positive share of
			// 90%.
			int categoryCount = FindMaxOffset((System.Collections.IList)seriesList);
			for (int category = 0; category < categoryCount; category++)
			{
				double total = 0;
				double positiveSum = 0;
				double negativeSum = 0;
				for (int index = 0; index < seriesList.Count; index++)
				{
					DataSeries series = (DataSeries)seriesList[index];
					if (!series.IsPercentStacked())
					{
						break;
					}
					DataPoint3 point = series.GetSamples().GetSample(category);
					if (point == null)
					{
						continue;
					}
					double value = point.GetValue();
					total += System.Math.Abs(value);
					if (value < 0)
					{
						negativeSum += value;
					}
					if (value > 0)
					{
						positiveSum += value;
					}
				}
				if (total == 0)
				{
					continue;
				}
				if ((int)(100 * negativeSum / total) < minimum)
				{
					minimum = (int)(100 * negativeSum / total);
				}
				if ((int)(100 * positiveSum / total) > maximum)
				{
					maximum = (int)(100 * positiveSum / total);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Zero values count toward neither sign. A list with no nonzero values, or no points at all,
	/// returns 3.
	/// </summary>
	internal static int ClassifyCode(System.Collections.ArrayList seriesList, ValueRange range)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int index = 0; index < seriesList.Count; index++)
		{
			SampleCollection samples = ((DataSeries)seriesList[index]).GetSamples();
			for (int position = 0; position < samples.Count; position++)
			{
				DataPoint3 point = samples.GetSample(position);
				if (point == null)
				{
					continue;
				}
				double value = range.IsLogarithmic() ? point.GetLogValue() : point.GetValue();
				if (value > 0)
				{
					hasPositive = true;
				}
				else if (value < 0)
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

	/// <summary>
	/// The int limits act as starting values, so any series replaces them. Every series
	/// contributes, including one with no usable points, which adds the range 0..0.
	/// </summary>
	private static bool TryGetExtremes(System.Collections.IList seriesList, out double minimum, out double maximum, ValueRange range)
	{
		minimum = 2147483647;
		maximum = -2147483648;
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries series = (DataSeries)seriesList[index];
			SampleCollection samples = series.GetSamples();
			double low = 2147483647;
			double high = -2147483648;
			bool first = true;
			for (int position = 0; position < samples.Count; position++)
			{
				// Null and blank points are ignored. The rest use GetRawValue, not the log value.
				if (samples.PointAt(position) == null || samples.PointAt(position).IsBlank())
				{
					continue;
				}
				double value = samples.PointAt(position).GetRawValue();
				if (first)
				{
					low = value;
					high = value;
					first = false;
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
			// A series with no usable points spans 0..0, which pulls the overall range toward 0.
			if (first)
			{
				low = 0;
				high = 0;
			}
			double upperExtent = 0;
			double lowerExtent = 0;
			// Only the largest visible upper and lower extents count. Because both start at 0, a
			// negative extent never narrows the range. Example: data from 5 to 10 with extents 2
			// below and 3 above gives 3..13.
			for (int boundsIndex = 0; boundsIndex < series.GetErrorBounds().Count; boundsIndex++)
			{
				Bounds bounds = series.GetErrorBounds().ItemAt(boundsIndex);
				if (!bounds.GetFormat().IsVisible())
				{
					continue;
				}
				if (bounds.GetUpperExtent() > upperExtent)
				{
					upperExtent = bounds.GetUpperExtent();
				}
				if (bounds.GetLowerExtent() > lowerExtent)
				{
					lowerExtent = bounds.GetLowerExtent();
				}
			}
			low -= lowerExtent;
			high += upperExtent;
			if (low < minimum)
			{
				minimum = low;
			}
			if (high > maximum)
			{
				maximum = high;
			}
		}
		// A manually set minimum or maximum replaces the computed one. It is passed through
		// ApplyLogScale first when the range is logarithmic.
		if (!range.IsMinimumAuto())
		{
			minimum = range.IsLogarithmic() ? MathHelper2.ApplyLogScale(range.GetMinimum()) : range.GetMinimum();
		}
		if (!range.IsMaximumAuto())
		{
			maximum = range.IsLogarithmic() ? MathHelper2.ApplyLogScale(range.GetMaximum()) : range.GetMaximum();
		}
		// The returned flag comes from ContainsInvalidItem on the list, not from the bounds
		// computed above.
		return ContainsInvalidItem(seriesList);
	}
}
