/*
 * Computes the lowest and highest values a chart's value axis must cover. ComputeStackedRange
 * sorts the series list in place and then picks a rule from the first series: cumulative stacking,
 * stacking with separate positive and negative totals, percent stacking, or plain per-point
 * extremes. ResolveMode reports whether all values share a sign, which the non-cumulative stacked
 * rule needs. ComputeSeriesRange scans each series' axis values, widens them by visible reference
 * extents, and lets fixed scale bounds replace the results.
 */
using System;
using System.Collections;

internal partial struct AxisLabelLayout
{

	private static bool ComputeStackedRange(ArrayList seriesList, out double minimum, out double maximum)
	{
		bool found = false;

		RowComparer comparer = new RowComparer();
		// The list must be non-empty, since element 0 is read next. The stacked loops stop at the
		// first series of the wrong kind, so this order decides which series are summed.
		seriesList.Sort(comparer);

		minimum = 0.0;
		maximum = 0.0;

		ChartSeries2 firstSeries = (ChartSeries2)seriesList[0];

		if (firstSeries.IsStacked())
		{
			if (firstSeries.IsCumulative())
			{
				// Each running total across the series counts toward the bounds. For example,
				// values 3, -5, 4 give totals 3, -2, 2, so the range is -2 to 3.
				int width = GetMaxWidth(seriesList);
				bool first = true;

				for (int i = 0; i < width; ++i)
				{
					double sum = 0.0;

					for (int k = 0; k < seriesList.Count; ++k)
					{
						ChartSeries2 series = (ChartSeries2)seriesList[k];
						if (!series.IsStacked())
							break;

						DataPoint point = series.GetPoints().GetPoint(i);
						if (point == null || point.IsEmpty())
							continue;

						sum += point.GetValue();

						if (first)
						{
							first = false;
							found = true;
							minimum = sum;
							maximum = sum;
						}
						else
						{
							if (sum < minimum)
								minimum = sum;
							if (sum > maximum)
								maximum = sum;
						}
					}
				}
			}
			else
			{
				// In mode 1 the minimum follows the first value of each category, and in mode 2
				// the maximum does. In mode 3 both bounds stay at 0 until the stack totals move
				// them. For example, in mode 1 the stacks (2, 3) and (1, 4) give a minimum of 1
				// and a maximum of 5.
				int mode = ResolveMode(seriesList);
				int width = GetMaxWidth(seriesList);
				bool first = true;

				for (int i = 0; i < width; ++i)
				{
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					bool hasPositive = false;
					bool hasNegative = false;
					bool firstInCategory = true;

					for (int k = 0; k < seriesList.Count; ++k)
					{
						ChartSeries2 series = (ChartSeries2)seriesList[k];
						if (!series.IsStacked())
							break;

						DataPoint point = series.GetPoints().GetPoint(i);
						if (point == null || point.IsEmpty())
							continue;

						double value = point.GetValue();

						if (first)
						{
							first = false;
							firstInCategory = false;
							found = true;
							if (mode == 1)
								minimum = value;
							else if (mode == 2)
								maximum = value;
						}
						else if (firstInCategory)
						{
							firstInCategory = false;
							if (mode == 1)
							{
								if (value < minimum)
									minimum = value;
							}
							else if (mode == 2)
							{
								if (value > maximum)
									maximum = value;
							}
						}

						// Negative and positive values build separate stacks, and zeros join
						// neither.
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
						minimum = negativeSum;
					if (hasPositive && positiveSum > maximum)
						maximum = positiveSum;
				}
			}
		}
		else if (firstSeries.IsPercentStacked())
		{
			// Percent stacking always reports a range, even when every category is skipped, so it
			// is at least 0 to 0.
			found = true;

			// The lowest and highest running totals start at 0 and are scaled by the sum of
			// absolute values, and the int cast truncates toward zero. For example, values 30,
			// -50, 20 give totals 30, -20, 0 and an absolute sum of 100, so the range is -20 to
			// 30.
			if (firstSeries.UsesNetPercent())
			{
				int width = GetMaxWidth(seriesList);

				for (int i = 0; i < width; ++i)
				{
					double sum = 0.0;
					double total = 0.0;
					double lowest = 0.0;
					double highest = 0.0;

					for (int k = 0; k < seriesList.Count; ++k)
					{
						ChartSeries2 series = (ChartSeries2)seriesList[k];
						if (!series.IsPercentStacked())
							break;

						DataPoint point = series.GetPoints().GetPoint(i);
						if (point == null)
							continue;

						double value = point.GetValue();
						sum += value;
						total += Math.Abs(value);

						if (sum < lowest)
							lowest = sum;
						if (sum > highest)
							highest = sum;
					}

					// A category with no non-zero value is skipped, which avoids dividing by zero.
					if (total == 0.0)
						continue;

					int percent = (int)(100.0 * lowest / total);
					if (percent < minimum)
						minimum = percent;

					percent = (int)(100.0 * highest / total);
					if (percent > maximum)
						maximum = percent;
				}
			}
			else
			{
				// Here the negative share and the positive share of each category are each
				// measured against its absolute sum. For example, 30, -50, 20 gives -50 and 50.
				int width = GetMaxWidth(seriesList);

				for (int i = 0; i < width; ++i)
				{
					double total = 0.0;
					double positiveSum = 0.0;
					double negativeSum = 0.0;

					for (int k = 0; k < seriesList.Count; ++k)
					{
						ChartSeries2 series = (ChartSeries2)seriesList[k];
						if (!series.IsPercentStacked())
							break;

						DataPoint point = series.GetPoints().GetPoint(i);
						if (point == null)
							continue;

						double value = point.GetValue();
						total += Math.Abs(value);

						if (value < 0)
							negativeSum += value;
						if (value > 0)
							positiveSum += value;
					}

					if (total == 0.0)
						continue;

					if ((int)(100.0 * negativeSum / total) < minimum)
						minimum = (int)(100.0 * negativeSum / total);
					if ((int)(100.0 * positiveSum / total) > maximum)
						maximum = (int)(100.0 * positiveSum / total);
				}
			}
		}
		else
		{
			// Points that exist and are flagged empty are skipped, while null slots count as 0.
			bool first = true;

			for (int k = 0; k < seriesList.Count; ++k)
			{
				DataPointCollection2 points = ((ChartSeries2)seriesList[k]).GetPoints();

				for (int i = 0; i < points.Count; ++i)
				{
					if (points.ItemAt(i) != null && points.ItemAt(i).IsEmpty())
						continue;

					double value = points.ItemAt(i) == null ? 0.0 : points.ItemAt(i).GetValue();

					if (first)
					{
						minimum = value;
						maximum = value;
						found = true;
						first = false;
					}
					else
					{
						if (value < minimum)
							minimum = value;
						if (value > maximum)
							maximum = value;
					}
				}
			}
		}

		return found;
	}

	/// <summary>
	/// Returns 1 when the non-null values include positives but no negatives, and 2 for the
	/// reverse. It returns 3 when both signs occur or when there are no non-zero values at all.
	/// </summary>
	internal static int ResolveMode(ArrayList seriesList)
	{
		bool hasPositive = false;
		bool hasNegative = false;

		for (int i = 0; i < seriesList.Count; ++i)
		{
			DataPointCollection2 points = ((ChartSeries2)seriesList[i]).GetPoints();

			for (int k = 0; k < points.Count; ++k)
			{
				if (points.ItemAt(k) == null)
					continue;

				double value = points.ItemAt(k).GetValue();

				if (value > 0)
					hasPositive = true;
				else if (value < 0)
					hasNegative = true;
			}
		}

		if (hasPositive && !hasNegative)
			return 1;
		if (!hasPositive && hasNegative)
			return 2;

		return 3;
	}

	private static void ComputeSeriesRange(IList seriesList, out double minimum, out double maximum, AxisScale2 scale)
	{
		// These start values let any series replace them. With an empty list they stay as they are
		// unless the scale fixes the bounds.
		minimum = int.MaxValue;
		maximum = int.MinValue;

		for (int i = 0; i < seriesList.Count; ++i)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[i];
			DataPointCollection2 points = series.GetPoints();

			double low = int.MaxValue;
			double high = int.MinValue;
			bool first = true;

			// If no point is both non-null and visible, hidden points are used instead, so the
			// series still contributes.
			bool allHidden = true;
			for (int k = 0; k < points.Count; ++k)
			{
				if (points.ItemAt(k) != null && !points.ItemAt(k).IsHidden())
					allHidden = false;
			}

			for (int j = 0; j < points.Count; ++j)
			{
				if (points.ItemAt(j) != null)
				{
					if (!points.ItemAt(j).IsHidden() || allHidden)
					{
						double value = points.ItemAt(j).GetAxisValue();

						if (first)
						{
							low = value;
							high = value;
							first = false;
						}
						else
						{
							if (value < low)
								low = value;
							if (value > high)
								high = value;
						}
					}
				}
			}

			// A series with no usable point contributes 0 to 0.
			if (first)
			{
				low = 0.0;
				high = 0.0;
			}

			double upperExtent = 0.0;
			double lowerExtent = 0.0;

			// Only the largest visible extent on each side counts, and negative extents are
			// ignored because both start at 0. For example, a high of 10 with an upper extent of 2
			// becomes 12.
			for (int r = 0; r < series.GetReferences().Count; ++r)
			{
				CellReference reference = series.GetReferences().ItemAt(r);

				if (!reference.GetFormat().IsVisible())
					continue;

				if (reference.GetUpperExtent() > upperExtent)
					upperExtent = reference.GetUpperExtent();
				if (reference.GetLowerExtent() > lowerExtent)
					lowerExtent = reference.GetLowerExtent();
			}

			low -= lowerExtent;
			high += upperExtent;

			if (low < minimum)
				minimum = low;
			if (high > maximum)
				maximum = high;
		}

		// A fixed bound replaces the computed one, and on a logarithmic scale it is converted
		// through ToScaleValue.
		if (!scale.IsAutoMin())
		{
			minimum = scale.IsLogarithmic() ? scale.ToScaleValue(scale.GetMin()) : scale.GetMin();
		}

		if (!scale.IsAutoMax())
		{
			maximum = scale.IsLogarithmic() ? scale.ToScaleValue(scale.GetMax()) : scale.GetMax();
		}
	}

}
