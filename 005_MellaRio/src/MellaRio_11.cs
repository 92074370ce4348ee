/*
 * Works out the lowest and highest value a set of ChartData series spans, for use as an axis
 * range. TryGetBounds sorts the list in place with AuhOrderComparer and then takes one of four
 * paths, chosen by flags on the first series: running sums across series at each group index,
 * separate positive and negative totals per group, percentages of each group's absolute total, or
 * a plain scan of every point. Classify reduces the sign mix of all values to a code that the
 * second path uses. TryComputeRange widens each series' value span by extents read from its ᜈ()
 * entries, then lets the axis replace either end.
 */
using System;
using System.Collections;

internal partial struct sprᵣ {
	/// <summary>
	/// The list must hold at least one element because index 0 is read after sorting. The return
	/// value is true once any point has set or touched the bounds.
	/// </summary>
	private static bool TryGetBounds(ArrayList seriesList, out double min, out double max) {
		bool found = false;
		AuhOrderComparer comparer = new AuhOrderComparer();
		// Sorting changes the order of the caller's list, and every later step relies on this
		// order.
		seriesList.Sort(comparer);
		min = 0;
		max = 0;
		ChartData firstSeries = (ChartData)seriesList[0];
		if (firstSeries.oyt()) {
			if (firstSeries.oyu()) {
				int groupSize = LargestGroupSize(seriesList);
				bool isFirst = true;
				for (int group = 0; group < groupSize; group++) {
					double sum = 0;
					for (int index = 0; index < seriesList.Count; index++) {
						ChartData series = (ChartData)seriesList[index];
						if (!series.oyt()) {
							// Only the leading run of series whose oyt() is true counts, so the
							// loop stops at the first series where it is false.
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(group);
						if (point == null || point.__n844e20388dd97f9e974f1348()) {
							continue;
						}
						// min and max follow every partial sum, not just the group total. For the
						// values 4 and -6 the sums are 4 and -2, which give the range -2 to 4.
						sum += point.__nf49f21b85715087a7275ff65();
						if (isFirst) {
							isFirst = false;
							found = true;
							min = sum;
							max = sum;
						}
						else {
							if (sum < min) {
								min = sum;
							}
							if (sum > max) {
								max = sum;
							}
						}
					}
				}
			}
			else {
				// Classify returns 1 when the values are all positive, 2 when all negative, and 3
				// otherwise. Only codes 1 and 2 seed a bound from single values.
				int sign = Classify(seriesList);
				int groupSize = LargestGroupSize(seriesList);
				bool isFirst = true;
				for (int group = 0; group < groupSize; group++) {
					double positiveSum = 0;
					double negativeSum = 0;
					bool hasPositive = false;
					bool hasNegative = false;
					bool firstInGroup = true;
					for (int index = 0; index < seriesList.Count; index++) {
						ChartData series = (ChartData)seriesList[index];
						if (!series.oyt()) {
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(group);
						if (point == null || point.__n844e20388dd97f9e974f1348()) {
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						if (isFirst) {
							isFirst = false;
							firstInGroup = false;
							found = true;
							if (sign == 1) {
								min = value;
							}
							else if (sign == 2) {
								max = value;
							}
						}
						else if (firstInGroup) {
							firstInGroup = false;
							if (sign == 1) {
								if (value < min) {
									min = value;
								}
							}
							else if (sign == 2) {
								if (value > max) {
									max = value;
								}
							}
						}
						if (value < 0) {
							hasNegative = true;
							negativeSum += value;
						}
						if (value > 0) {
							hasPositive = true;
							positiveSum += value;
						}
					}
					// Each group's negative and positive totals are kept apart. For 3, -2 and 5
					// this gives -2 and 8, so one sign never cancels the other.
					if (hasNegative && negativeSum < min) {
						min = negativeSum;
					}
					if (hasPositive && positiveSum > max) {
						max = positiveSum;
					}
				}
			}
		}
		else if (firstSeries.oyv()) {
			found = true;
			if (firstSeries.ᜭ()) {
				int groupSize = LargestGroupSize(seriesList);
				for (int group = 0; group < groupSize; group++) {
					// lowest and highest start at 0, so every group's percentage range includes
					// zero.
					double runningSum = 0;
					double total = 0;
					double lowest = 0;
					double highest = 0;
					for (int index = 0; index < seriesList.Count; index++) {
						ChartData series = (ChartData)seriesList[index];
						if (!series.oyv()) {
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(group);
						if (point == null) {
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						runningSum += value;
						total += Math.Abs(value);
						if (runningSum < lowest) {
							lowest = runningSum;
						}
						if (runningSum > highest) {
							highest = runningSum;
						}
					}
					// A group that is empty or all zeros is skipped, which avoids dividing by
					// zero.
					if (total == 0) {
						continue;
					}
					// The cast truncates toward zero, so -33.3 becomes -33. For the values 3 and
					// -1 the running sums are 3 and 2 and the total is 4, which gives 0 and 75.
					int percent = (int)(100d * lowest / total);
					if (percent < min) {
						min = percent;
					}
					percent = (int)(100d * highest / total);
					if (percent > max) {
						max = percent;
					}
				}
			}
			else {
				int groupSize = LargestGroupSize(seriesList);
				for (int group = 0; group < groupSize; group++) {
					double total = 0;
					double positiveSum = 0;
					double negativeSum = 0;
					for (int index = 0; index < seriesList.Count; index++) {
						ChartData series = (ChartData)seriesList[index];
						if (!series.oyv()) {
							break;
						}
						DataPoint point = series.ᜏ().ᜁ(group);
						if (point == null) {
							continue;
						}
						double value = point.__nf49f21b85715087a7275ff65();
						total += Math.Abs(value);
						if (value < 0) {
							negativeSum += value;
						}
						if (value > 0) {
							positiveSum += value;
						}
					}
					if (total == 0) {
						continue;
					}
					int lowPercent = (int)(100d * negativeSum / total);
					if (lowPercent < min) {
						min = lowPercent;
					}
					int highPercent = (int)(100d * positiveSum / total);
					if (highPercent > max) {
						max = highPercent;
					}
				}
			}
		}
		else {
			bool isFirst = true;
			for (int index = 0; index < seriesList.Count; index++) {
				sprἤ points = ((ChartData)seriesList[index]).ᜏ();
				for (int position = 0; position < points.Count; position++) {
					var point = points.ᜀ(position);
					if (point != null && point.ᜀ()) {
						continue;
					}
					if (point != null && point.ᜄ()) {
						found = true;
						continue;
					}
					// A null entry counts as the value 0. Entries where ᜀ() is true are ignored.
					// Entries where ᜄ() is true mark the result as found but leave the bounds
					// unchanged.
					double value = point == null ? 0 : point.ᜎ();
					if (isFirst) {
						min = value;
						max = value;
						found = true;
						isFirst = false;
					}
					else {
						if (value < min) {
							min = value;
						}
						if (value > max) {
							max = value;
						}
					}
				}
			}
		}
		return found;
	}

	internal static int Classify(ArrayList seriesList) {
		bool hasPositive = false;
		bool hasNegative = false;
		for (int index = 0; index < seriesList.Count; index++) {
			sprἤ points = ((ChartData)seriesList[index]).ᜏ();
			for (int position = 0; position < points.Count; position++) {
				if (points.ᜀ(position) == null) {
					continue;
				}
				double value = points.ᜀ(position).ᜎ();
				if (value > 0) {
					hasPositive = true;
				}
				else if (value < 0) {
					hasNegative = true;
				}
			}
		}
		if (hasPositive && !hasNegative) {
			return 1;
		}
		if (!hasPositive && hasNegative) {
			return 2;
		}
		// Code 3 covers mixed signs, and also the case where no nonzero value exists.
		return 3;
	}

	private static bool TryComputeRange(IList seriesList, out double min, out double max, sprᤵ axis) {
		// The bounds start at the opposite Int32 extremes, so the first series always replaces
		// them. With an empty list they stay at those extremes unless the axis overrides them.
		min = Int32.MaxValue;
		max = Int32.MinValue;
		for (int index = 0; index < seriesList.Count; index++) {
			ChartData series = (ChartData)seriesList[index];
			sprἤ points = series.ᜏ();
			double seriesMin = Int32.MaxValue;
			double seriesMax = Int32.MinValue;
			bool isFirst = true;
			for (int position = 0; position < points.Count; position++) {
				if (points.ᜀ(position) == null || points.ᜀ(position).ᜁ()) {
					continue;
				}
				double value = points.ᜀ(position).ᜉ();
				if (isFirst) {
					seriesMin = value;
					seriesMax = value;
					isFirst = false;
				}
				else {
					if (value < seriesMin) {
						seriesMin = value;
					}
					if (value > seriesMax) {
						seriesMax = value;
					}
				}
			}
			// A series with no usable point counts as the span 0 to 0.
			if (isFirst) {
				seriesMin = 0;
				seriesMax = 0;
			}
			double plusExtent = 0;
			double minusExtent = 0;
			for (int barIndex = 0; barIndex < series.ᜈ().Count; barIndex++) {
				AlignmentMode bar = series.ᜈ().ᜁ(barIndex);
				if (bar.ᜆ().ᜂ()) {
					if (bar.ᜋ() > plusExtent) {
						plusExtent = bar.ᜋ();
					}
					if (bar.ᜂ() > minusExtent) {
						minusExtent = bar.ᜂ();
					}
				}
			}
			// Only the largest extent on each side is applied. For example, values from 2 to 10
			// with a plus extent of 1.5 and a minus extent of 0.5 become 1.5 to 11.5.
			seriesMin -= minusExtent;
			seriesMax += plusExtent;
			if (seriesMin < min) {
				min = seriesMin;
			}
			if (seriesMax > max) {
				max = seriesMax;
			}
		}
		// When this flag is false, the axis value replaces the computed minimum, passed through ᜅ
		// first if ᜍ() is true. The maximum is handled the same way below.
		if (!axis.__n31947bfb9e0da96472aaac41()) {
			min = axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
		}
		if (!axis.__n844e20388dd97f9e974f1348()) {
			max = axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33();
		}
		// The return value comes from CellsAllPresent, not from whether any value was found.
		return CellsAllPresent(seriesList);
	}
}
