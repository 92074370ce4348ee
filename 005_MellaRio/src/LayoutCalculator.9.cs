/*
 * Turns a chart's series and elements into one column's entry list, and computes the largest child
 * count and axis bounds over a list of series. BuildItems appends one end entry per series, then
 * merges element headers in after them by position. GetBounds calls GroupIntoRuns, combines each
 * group's range, and then lets the scale override either end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class LayoutCalculator
{
	internal static void BuildItems(ChartData2 data)
	{
		ArrayList seriesList = data.afnh().aqby();
		Column2 column = data.afng();
		EntryList existingEntries = column.atfz();
		EntryList entries = column.atfy();

		bool useTrailingElements = true;
		for (int index = 0; index < seriesList.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)seriesList[index];
			// Only the first series decides which element list the second loop reads.
			if (index == 0 && series.__n76a50887d8f1c2e930175542())
			{
				useTrailingElements = false;
			}

			int position = series.__n6b86b273ff34fce19d6b804e();
			EntryBuilder existing = existingEntries.obt(position);
			// A position is skipped only when an existing entry is there and that entry's check
			// returns true; otherwise the existing entry's value is passed to the new entry.
			if (existing != null && existing.__ne7f6c011776e8db7cd330b54())
			{
				continue;
			}

			// Add end tag
			EntryBuilder endEntry = new EntryBuilder(data, column, position);
			endEntry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
			endEntry.__n5feceb66ffc86f38d952786c(EntryMarker.PairRightTag);
			endEntry.__n5feceb66ffc86f38d952786c(series);
			if (existing != null)
			{
				endEntry.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
			}
			entries.__n5feceb66ffc86f38d952786c(endEntry);
		}

		ArrayList elements = useTrailingElements ? data.afnh().aqca() : data.afnh().aqcb();
		// The insertion scan starts at the last series entry. With 3 entries it starts at index 2,
		// so no header can land before index 2.
		int start = entries.Count > 0 ? entries.Count - 1 : 0;
		for (int index = 0; index < elements.Count; index++)
		{
			Element2 element = (Element2)elements[index];
			// Element positions follow the series positions. With 3 series and an element value of
			// 1, the position is 4.
			int position = seriesList.Count + element.__n3fdba35f04dc8c462986c992();
			EntryBuilder existing = existingEntries.obt(position);
			if (existing != null && existing.__ne7f6c011776e8db7cd330b54())
			{
				continue;
			}

			// Insert header
			EntryBuilder header = new EntryBuilder(data, column, position);
			header.__n5feceb66ffc86f38d952786c(element.__n2c624232cdd221771294dfbb());
			header.__n5feceb66ffc86f38d952786c(EntryMarker.PairEndAndBeginTag);
			header.__n5feceb66ffc86f38d952786c(element.aabu().ajnt());
			header.__n5feceb66ffc86f38d952786c(element);
			if (existing != null)
			{
				header.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
			}
			InsertSorted(header, entries, start);
		}
	}

	/// <summary>
	/// Scans forward from start and inserts before the first entry whose compared value is strictly
	/// greater. Entries with equal values therefore keep their arrival order. If no entry is
	/// greater, the new entry is appended.
	/// </summary>
	private static void InsertSorted(EntryBuilder entry, EntryList list, int start)
	{
		if (list.Count == 0)
		{
			list.__n5feceb66ffc86f38d952786c(entry);
			return;
		}
		bool inserted = false;
		for (int index = start; index < list.Count; index++)
		{
			if (list.obs(index).__n4e07408562bedb8b60ce05c1() > entry.__n4e07408562bedb8b60ce05c1())
			{
				list.__n5feceb66ffc86f38d952786c(index, entry);
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			list.__n5feceb66ffc86f38d952786c(entry);
		}
	}

	internal static int MaxChildCount(IList seriesList)
	{
		ArrayList counts = new ArrayList();
		for (int index = 0; index < seriesList.Count; index++)
		{
			counts.Add(((ChartSeries2)seriesList[index]).mbw().Count);
		}
		// After the ascending sort, the last item is the largest count. An empty list returns 0.
		counts.Sort();
		if (counts.Count == 0)
			return 0;
		else
			return (int)counts[counts.Count - 1];
	}

	internal static bool GetBounds(IList seriesList, out double min, out double max, AxisScale scale)
	{
		ArrayList groups = GroupIntoRuns(seriesList);

		min = 0;
		max = 0;

		// Leading groups for which TryGetPercentRange fails are skipped until one seeds min and
		// max. If no group succeeds, both stay 0.
		int firstValid = 0;
		for (int index = 0; index < groups.Count; index++)
		{
			double groupMin, groupMax;
			bool valid = TryGetPercentRange((ArrayList)groups[index], out groupMin, out groupMax, scale);
			if (index == firstValid)
			{
				if (!valid)
				{
					firstValid++;
					continue;
				}
				min = groupMin;
				max = groupMax;
			}
			else
			{
				if (groupMin < min)
					min = groupMin;
				if (groupMax > max)
					max = groupMax;
			}
		}

		// When this check is false, the scale supplies min, and max is handled the same way below.
		// If the scale's other check is true, the value is passed through MathUtil2.awkm first.
		if (!scale.__n670671cd97404156226e5079())
		{
			if (scale.__ne7f6c011776e8db7cd330b54())
			{
				min = MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4());
			}
			else
			{
				min = scale.__nf5ca38f748a1d6eaf726b8a4();
			}
		}

		if (!scale.__n59e19706d51d39f66711c265())
		{
			if (scale.__ne7f6c011776e8db7cd330b54())
			{
				max = MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c());
			}
			else
			{
				max = scale.__nb17ef6d19c7a5b1ee83b907c();
			}
		}

		return AllItemsMatch(seriesList);
	}

	/// <summary>
	/// Splits the series into at most three groups, in order. The first holds series matching the
	/// first series' token kind, the second holds those matching the first leftover series, and the
	/// third holds everything else. Empty groups are left out and order within each group is kept.
	/// Element 0 is read directly, so seriesList must not be empty.
	/// </summary>
	private static ArrayList GroupIntoRuns(IList seriesList)
	{
		ChartSeries2 first = (ChartSeries2)seriesList[0];
		ArrayList groups = new ArrayList();
		ArrayList remaining = new ArrayList();
		ArrayList matching = new ArrayList();
		foreach (ChartSeries2 series in seriesList)
		{
			if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { first.__n8527a891e224136950ff32ca() }))
			{
				matching.Add(series);
			}
			else
			{
				remaining.Add(series);
			}
		}
		if (matching.Count > 0)
		{
			groups.Add(matching);
		}

		ArrayList nextGroup = new ArrayList();
		if (remaining.Count > 0)
		{
			first = (ChartSeries2)remaining[0];
			ArrayList candidates = new ArrayList();
			// The leftovers are copied to candidates so that remaining can be cleared and refilled
			// during the same pass.
			candidates.AddRange(remaining);
			remaining.Clear();
			foreach (ChartSeries2 series in candidates)
			{
				if (series.__n5feceb66ffc86f38d952786c(new TokenKind3[] { first.__n8527a891e224136950ff32ca() }))
				{
					nextGroup.Add(series);
				}
				else
				{
					remaining.Add(series);
				}
			}
		}
		if (nextGroup.Count > 0)
		{
			groups.Add(nextGroup);
		}
		if (remaining.Count > 0)
		{
			groups.Add(remaining);
		}
		return groups;
	}
}
