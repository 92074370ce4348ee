internal partial struct LayoutEngine
{
	/// <param name="min">Min</param>
	/// <param name="max">Max</param>
	private static bool TryGetBounds(System.Collections.ArrayList series, out double min, out double max)
	{
		// Set by every branch that sees at least one usable value (the percent branches set it up
		// front); it becomes the return value, while min and max start at 0 below. The list is
		// sorted in place first, and series[0] is read, so the list must hold at least one record.
		bool found = false;
		SeriesComparer comparer = new SeriesComparer();
		series.Sort(comparer);
		min = 0d;
		max = 0d;
		CellRecord5 first = (CellRecord5)series[0];
		if (first.IsStacked())
		{
			if (first.UsesPlainSum())
			{
				// Stacked, plain sum: min and max follow every running partial sum at each point,
				// not just the final total. For example, values 3 then -5 give sums 3 and -2, so
				// min becomes -2 and max 3.
				int pointCount = MaxSpanCount(series);
				bool isFirst = true;
				for (int point = 0; point < pointCount; point++)
				{
					double sum = 0d;
					// The inner loop stops at the first record that is not stacked; blank or
					// absent points are skipped and do not reset the sum.
					for (int index = 0; index < series.Count; index++)
					{
						CellRecord5 record = (CellRecord5)series[index];
						if (!record.IsStacked())
						{
							break;
						}
						ChartSeries value = record.GetValues().FindByIndex(point);
						if (value == null || value.IsBlank())
						{
							continue;
						}
						sum += value.Value();
						// isFirst spans all points, so only the very first non-blank value sets
						// both bounds; after that they only widen.
						if (isFirst)
						{
							isFirst = false;
							found = true;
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
				// Stacked without a plain sum: positive and negative values are summed separately
				// at each point. ClassifyTrend picks which bound the first values may set: 1 sets
				// min, 2 sets max, and 3 leaves both at 0.
				int trend = ClassifyTrend(series);
				int pointCount = MaxSpanCount(series);
				bool isFirstValue = true;
				for (int point = 0; point < pointCount; point++)
				{
					double positiveSum = 0d;
					double negativeSum = 0d;
					bool hasPositive = false;
					bool hasNegative = false;
					bool isFirstInPoint = true;
					for (int index = 0; index < series.Count; index++)
					{
						CellRecord5 record = (CellRecord5)series[index];
						if (!record.IsStacked())
						{
							break;
						}
						ChartSeries value = record.GetValues().FindByIndex(point);
						if (value == null || value.IsBlank())
						{
							continue;
						}
						double current = value.Value();
						// The first value overall seeds one bound; the first value of each later
						// point may then push that same bound further.
						if (isFirstValue)
						{
							isFirstValue = false;
							isFirstInPoint = false;
							found = true;
							if (trend == 1)
							{
								min = current;
							}
							else if (trend == 2)
							{
								max = current;
							}
						}
						else if (isFirstInPoint)
						{
							isFirstInPoint = false;
							if (trend == 1)
							{
								if (current < min)
								{
									min = current;
								}
							}
							else if (trend == 2)
							{
								if (current > max)
								{
									max = current;
								}
							}
						}
						if (current < 0d)
						{
							hasNegative = true;
							negativeSum += current;
						}
						else if (current > 0d)
						{
							hasPositive = true;
							positiveSum += current;
						}
					}
					// For example, values 4, -1 and 2 at one point give positiveSum 6 and
					// negativeSum -1, which are checked against max and min.
					if (hasNegative && negativeSum < min)
					{
						min = negativeSum;
					}
					if (hasPositive && positiveSum > max)
					{
						max = positiveSum;
					}
				}
			}
		}
		else if (first.IsPercentStacked())
		{
			found = true;
			// Percent stacked with a running total: at each point the lowest and highest partial
			// sums, both starting at 0, are scaled by the sum of absolute values and cut to an
			// int. For example, 30 then -10 gives total 40, highest 30 and so 75, lowest 0 and so
			// 0.
			if (first.UsesRunningTotal())
			{
				int pointCount = MaxSpanCount(series);
				for (int point = 0; point < pointCount; point++)
				{
					double sum = 0d;
					double total = 0d;
					double lowest = 0d;
					double highest = 0d;
					for (int index = 0; index < series.Count; index++)
					{
						CellRecord5 record = (CellRecord5)series[index];
						if (!record.IsPercentStacked())
						{
							break;
						}
						ChartSeries value = record.GetValues().FindByIndex(point);
						if (value == null)
						{
							continue;
						}
						double current = value.Value();
						sum += current;
						total += System.Math.Abs(current);
						if (sum < lowest)
						{
							lowest = sum;
						}
						if (sum > highest)
						{
							highest = sum;
						}
					}
					// A point whose values are all zero or absent has no scale, so it is skipped
					// rather than divided by zero.
					if (total == 0d)
					{
						continue;
					}
					int percent = (int)(100d * lowest / total);
					if (percent < min)
					{
						min = percent;
					}
					percent = (int)(100d * highest / total);
					if (percent > max)
					{
						max = percent;
					}
				}
			}
			else
			{
				// Each point's negative and positive sums become percentages of its absolute
				// total; 30 and -10 give -25 and 75. Since min and max start at 0, the range
				// always includes 0.
				int pointCount = MaxSpanCount(series);
				for (int point = 0; point < pointCount; point++)
				{
					double total = 0d;
					double positiveSum = 0d;
					double negativeSum = 0d;
					for (int index = 0; index < series.Count; index++)
					{
						CellRecord5 record = (CellRecord5)series[index];
						if (!record.IsPercentStacked())
						{
							break;
						}
						ChartSeries value = record.GetValues().FindByIndex(point);
						if (value == null)
						{
							continue;
						}
						double current = value.Value();
						total += System.Math.Abs(current);
						if (current < 0d)
						{
							negativeSum += current;
						}
						else if (current > 0d)
						{
							positiveSum += current;
						}
					}
					if (total == 0d)
					{
						continue;
					}
					if ((int)(100d * negativeSum / total) < min)
					{
						min = (int)(100d * negativeSum / total);
					}
					if ((int)(100d * positiveSum / total) > max)
					{
						max = (int)(100d * positiveSum / total);
					}
				}
			}
		}
		else
		{
			// Unstacked: a plain min and max over every item of every record. Blank items are
			// skipped, text items count as found but add no value, and a null item counts as 0.
			bool isFirst = true;
			for (int index = 0; index < series.Count; index++)
			{
				FormatCollection values = ((CellRecord5)series[index]).GetValues();
				for (int position = 0; position < values.Count; position++)
				{
					ChartSeries item = values.GetItem(position);
					if (item != null && item.IsBlank())
					{
						continue;
					}
					if (item != null && item.IsText())
					{
						found = true;
						continue;
					}
					double current = item == null ? 0d : item.Value();
					if (isFirst)
					{
						min = current;
						max = current;
						found = true;
						isFirst = false;
					}
					else
					{
						if (current < min)
						{
							min = current;
						}
						if (current > max)
						{
							max = current;
						}
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Returns 1 when there are only positive values, 2 when there are only negative ones, and 3
	/// when both signs occur or no value is nonzero. Null items are skipped and zeros count as
	/// neither sign.
	/// </summary>
	internal static int ClassifyTrend(System.Collections.ArrayList series)
	{
		bool hasPositive = false;
		bool hasNegative = false;
		for (int index = 0; index < series.Count; index++)
		{
			FormatCollection values = ((CellRecord5)series[index]).GetValues();
			for (int position = 0; position < values.Count; position++)
			{
				if (values.GetItem(position) == null)
				{
					continue;
				}
				double current = values.GetItem(position).Value();
				if (current > 0d)
				{
					hasPositive = true;
				}
				else if (current < 0d)
				{
					hasNegative = true;
				}
			}
		}
		if (hasPositive)
		{
			return hasNegative ? 3 : 1;
		}
		return hasNegative ? 2 : 3;
	}

	/// <param name="min">Min</param>
	/// <param name="max">Max</param>
	private static bool TryGetBounds(System.Collections.IList series, out double min, out double max, DataSeries axis)
	{
		// min and max start at the int range, held as doubles, so that any real value replaces
		// them; with no records and automatic axis bounds they come back unchanged.
		min = 2147483647d;
		max = -2147483648d;
		for (int index = 0; index < series.Count; index++)
		{
			CellRecord5 record = (CellRecord5)series[index];
			FormatCollection values = record.GetValues();
			double lowest = 2147483647d;
			double highest = -2147483648d;
			bool isFirst = true;
			for (int position = 0; position < values.Count; position++)
			{
				if (values.GetItem(position) == null || values.GetItem(position).IsMissing())
				{
					continue;
				}
				double current = values.GetItem(position).NumericValue();
				if (isFirst)
				{
					lowest = current;
					highest = current;
					isFirst = false;
				}
				if (current < lowest)
				{
					lowest = current;
				}
				if (current > highest)
				{
					highest = current;
				}
			}
			// A record with no usable value adds the range 0..0, so the overall range then takes
			// in 0.
			if (isFirst)
			{
				lowest = 0d;
				highest = 0d;
			}
			double plusAmount = 0d;
			double minusAmount = 0d;
			// The largest plus and minus amounts among visible error bars widen this record's
			// range. For example, values 2..8 with plus 1.5 and minus 3 give -1..9.5.
			for (int bar = 0; bar < record.GetErrorBars().Count; bar++)
			{
				ColorScheme errorBar = record.GetErrorBars().GetAt(bar);
				if (!errorBar.GetFormat().IsVisible())
				{
					continue;
				}
				if (errorBar.PlusAmount() > plusAmount)
				{
					plusAmount = errorBar.PlusAmount();
				}
				if (errorBar.MinusAmount() > minusAmount)
				{
					minusAmount = errorBar.MinusAmount();
				}
			}
			lowest -= minusAmount;
			highest += plusAmount;
			if (lowest < min)
			{
				min = lowest;
			}
			if (highest > max)
			{
				max = highest;
			}
		}
		// A manual axis minimum or maximum overrides the computed one; on a log scale it is first
		// converted with ToLogValue.
		if (!axis.IsMinAuto())
		{
			min = axis.IsLogScale() ? axis.ToLogValue(axis.MinValue()) : axis.MinValue();
		}
		if (!axis.IsMaxAuto())
		{
			max = axis.IsLogScale() ? axis.ToLogValue(axis.MaxValue()) : axis.MaxValue();
		}
		// The result comes from AnyItemSelected, not from whether any values were found.
		return AnyItemSelected(series);
	}
}
