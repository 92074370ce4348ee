/*
 * Builds chart data labels and computes value-axis bounds. Build adds one label per series, then
 * one per interval. It creates a label only when the source list has none at that index or that
 * source's flag call returns false. Interval labels are placed into the shared label list in order
 * of a numeric key. ComputeBounds splits series into up to three chart-type groups, merges their
 * ranges and lets the axis scale override either end. It needs at least one series, because
 * GroupRuns reads the first element.
 */
using System;
using System.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
	internal static void Build(ChartModel2 chart)
	{
		ArrayList seriesList = chart.aghe().avme();
		ChartModel model = chart.__n19581e27de7ced00ff1ce50b();
		LabelList sourceLabels = model.ajry();
		LabelList labels = model.ajrx();
		bool useIntervals = true;
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries3 series = (ChartSeries3)seriesList[i];
			// Only the first series can switch the interval source from avmg to avmh.
			if (i == 0 && series.__n4a44dc15364204a80fe80e90())
			{
				useIntervals = false;
			}
			int index = series.__n6b86b273ff34fce19d6b804e();
			DataLabel2 source = sourceLabels.ahvo(index);
			if (source == null)
			{
				DataLabel2 label = new DataLabel2(model, index);
				label.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
				label.__n5feceb66ffc86f38d952786c(LabelAlignment.Series);
				label.__n5feceb66ffc86f38d952786c(series);
				labels.__n5feceb66ffc86f38d952786c(label);
			}
			else if (!source.__n5feceb66ffc86f38d952786c())
			{
				DataLabel2 label = new DataLabel2(model, index);
				label.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
				label.__n5feceb66ffc86f38d952786c(LabelAlignment.Series);
				label.__n5feceb66ffc86f38d952786c(series);
				label.__n5feceb66ffc86f38d952786c(source.__n6b86b273ff34fce19d6b804e());
				labels.__n5feceb66ffc86f38d952786c(label);
			}
		}
		ArrayList intervals = useIntervals ? chart.aghe().avmg() : chart.aghe().avmh();
		// With three series labels added, startIndex is 2, so the interval insertion search starts
		// at the last series label.
		int startIndex = labels.Count > 0 ? labels.Count - 1 : 0;
		for (int i = 0; i < intervals.Count; i++)
		{
			Interval interval = (Interval)intervals[i];
			// Interval labels are indexed after the series. For example, three series and an
			// interval key of 1 give index 4.
			int index = seriesList.Count + interval.__n3fdba35f04dc8c462986c992();
			DataLabel2 source = sourceLabels.ahvo(index);
			if (source == null)
			{
				DataLabel2 label = new DataLabel2(model, index);
				label.__n5feceb66ffc86f38d952786c(interval.__n2c624232cdd221771294dfbb());
				label.__n5feceb66ffc86f38d952786c(LabelAlignment.Interval);
				label.__n5feceb66ffc86f38d952786c(interval.axre().few());
				label.__n5feceb66ffc86f38d952786c(interval);
				ChartLayoutHelper2.AppendItem(label, labels, startIndex);
			}
			else if (!source.__n5feceb66ffc86f38d952786c())
			{
				DataLabel2 label = new DataLabel2(model, index);
				label.__n5feceb66ffc86f38d952786c(interval.__n2c624232cdd221771294dfbb());
				label.__n5feceb66ffc86f38d952786c(LabelAlignment.Interval);
				label.__n5feceb66ffc86f38d952786c(interval.axre().few());
				label.__n5feceb66ffc86f38d952786c(interval);
				label.__n5feceb66ffc86f38d952786c(source.__n6b86b273ff34fce19d6b804e());
				ChartLayoutHelper2.AppendItem(label, labels, startIndex);
			}
		}
	}

	/// <summary>
	/// Inserts the label before the first label at or after startIndex whose key is greater, and
	/// appends it if none is. For keys 0,1,2,5 with startIndex 2, a label with key 4 lands at
	/// position 3. Labels with an equal key are placed after existing ones.
	/// </summary>
	private static void AppendItem(DataLabel2 label, LabelList labels, int startIndex)
	{
		if (labels.Count == 0)
		{
			labels.__n5feceb66ffc86f38d952786c(label);
			return;
		}
		bool inserted = false;
		for (int i = startIndex; i < labels.Count; i++)
		{
			if (labels.ahvn(i).__nd4735e3a265e16eee03f5971() > label.__nd4735e3a265e16eee03f5971())
			{
				labels.__n5feceb66ffc86f38d952786c(i, label);
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			labels.__n5feceb66ffc86f38d952786c(label);
		}
	}

	/// <summary>
	/// Returns the largest item count across series. Counts 3, 7 and 5 sort to 3, 5, 7 and give 7,
	/// and an empty list gives 0.
	/// </summary>
	internal static int MaxItemWidth(IList seriesList)
	{
		ArrayList counts = new ArrayList();
		for (int i = 0; i < seriesList.Count; i++)
		{
			counts.Add(((ChartSeries3)seriesList[i]).avko().Count);
		}
		counts.Sort();
		if (counts.Count != 0)
		{
			return (int)counts[counts.Count - 1];
		}
		return 0;
	}

	internal static void ComputeBounds(IList seriesList, out double min, out double max, AxisScale scale)
	{
		double groupMin = 0.0;
		double groupMax = 0.0;
		IList groups = ChartLayoutHelper2.GroupRuns(seriesList);
		min = 0.0;
		max = 0.0;
		// firstValid moves past leading groups that report no values, so the first group with
		// values seeds min and max and later groups only widen them.
		int firstValid = 0;
		for (int i = 0; i < groups.Count; i++)
		{
			bool hasValues = ChartLayoutHelper2.ComputeBounds((ArrayList)groups[i], out groupMin, out groupMax);
			if (i == firstValid)
			{
				if (hasValues)
				{
					min = groupMin;
					max = groupMax;
				}
				else
				{
					firstValid++;
				}
			}
			else
			{
				if (groupMin < min)
				{
					min = groupMin;
				}
				if (groupMax > max)
				{
					max = groupMax;
				}
			}
		}
		// When no group had values and the scale's two flags differ, the range becomes 0 to 1.
		// Whichever end the scale lacks is written back to the scale.
		if (firstValid == groups.Count && scale.__n670671cd97404156226e5079() != scale.__n59e19706d51d39f66711c265())
		{
			min = 0.0;
			max = 1.0;
			if (!scale.__n670671cd97404156226e5079())
			{
				scale.__nef2d127de37b942baad06145(0.0);
			}
			if (!scale.__n59e19706d51d39f66711c265())
			{
				scale.__n4e07408562bedb8b60ce05c1(1.0);
			}
			return;
		}
		if (!scale.__n670671cd97404156226e5079())
		{
			// A false flag means the scale's own bound replaces the data bound, passed through
			// ahxv when __ne7f6c011776e8db7cd330b54 is true.
			min = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (!scale.__n59e19706d51d39f66711c265())
		{
			max = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxv(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
		}
	}

	/// <summary>
	/// Groups are formed as follows: series matching the first series' chart type, then those
	/// matching the first leftover series' type, then everything else. Empty groups are dropped, so
	/// one to three groups result.
	/// </summary>
	private static IList GroupRuns(IList seriesList)
	{
		ChartSeries3 first = (ChartSeries3)seriesList[0];
		ArrayList groups = new ArrayList();
		ArrayList rest = new ArrayList();
		ArrayList firstGroup = new ArrayList();
		foreach (ChartSeries3 series in seriesList)
		{
			if (series.avkf(new ChartType_Chart[] { first.__n8527a891e224136950ff32ca() }))
			{
				firstGroup.Add(series);
			}
			else
			{
				rest.Add(series);
			}
		}
		if (firstGroup.Count > 0)
		{
			groups.Add(firstGroup);
		}
		ArrayList secondGroup = new ArrayList();
		if (rest.Count > 0)
		{
			first = (ChartSeries3)rest[0];
			ArrayList remaining = new ArrayList();
			remaining.AddRange(rest);
			// rest is cleared and refilled, so afterwards it holds only series that matched
			// neither group.
			rest.Clear();
			foreach (ChartSeries3 series in remaining)
			{
				if (series.avkf(new ChartType_Chart[] { first.__n8527a891e224136950ff32ca() }))
				{
					secondGroup.Add(series);
				}
				else
				{
					rest.Add(series);
				}
			}
		}
		if (secondGroup.Count > 0)
		{
			groups.Add(secondGroup);
		}
		if (rest.Count > 0)
		{
			groups.Add(rest);
		}
		return groups;
	}
}
