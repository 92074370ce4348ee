/*
 * Finds the positions of the items in record.qco.apgv that belong to one group of a grouping. Date
 * items are tested against the group index by quarter, month, year, day, hour, minute or second,
 * depending on the axis type. Numeric items are tested against bound text read from the entry.
 * Items that are neither date nor number never match.
 */
using System;
using System.Collections;

internal partial class SheetRenderer
{
	private ArrayList CollectMatchingIndices(int groupIndex, Record2 record, CellEntry2 entry)
	{
		ArrayList result = new ArrayList();
		for (int index = 0; index < record.qco.apgv.Count; index++)
		{
			object item = record.qco.apgv[index];
			ValueHolder holder = (ValueHolder)item;
			if (holder.lnu is DateTime)
			{
				DateTime date = (DateTime)holder.lnu;
				AxisType groupType = record.qco.aphc.elv;
				// Only the first and last group indices are not inner. The year, day, hour, minute
				// and second branches require an inner group, so those two groups match nothing
				// there.
				bool isInner = groupIndex != 0 && groupIndex != record.qco.aphc.elw.Count - 1;
				if (groupType == AxisType.Quarters)
				{
					// Quarter q covers months 3q-2 to 3q; groupIndex 2 matches months 4 to 6.
					if (groupIndex >= 1 && groupIndex <= 4 && date.Month >= groupIndex * 3 - 2 && date.Month <= groupIndex * 3)
					{
						result.Add(index);
					}
				}
				else if (groupType == AxisType.Months)
				{
					if (groupIndex >= 1 && groupIndex <= 12 && date.Month == groupIndex)
					{
						result.Add(index);
					}
				}
				else if (groupType == AxisType.Years)
				{
					if (isInner)
					{
						string yearText = (string)entry.nww();
						// The year comes from the first four characters of the entry's text, so
						// that text must be a string at least four characters long.
						int year = ValueFormatter.amep(yearText.Substring(0, 4));
						if (date.Year == year)
						{
							result.Add(index);
						}
					}
				}
				else if (groupType == AxisType.Days)
				{
					// Day items are the days of a leap year, so groupIndex 32 matches 1 February and
					// groupIndex 61 matches 1 March in every year.
					if (isInner && groupIndex == new DateTime(2000, date.Month, date.Day).DayOfYear)
					{
						result.Add(index);
					}
				}
				else if (groupType == AxisType.Hours)
				{
					// Groups are offset by one: groupIndex 1 matches hour 0 and groupIndex 24
					// matches hour 23.
					if (isInner && date.Hour == groupIndex - 1)
					{
						result.Add(index);
					}
				}
				else if (groupType == AxisType.Minutes)
				{
					if (isInner && date.Minute == groupIndex - 1)
					{
						result.Add(index);
					}
				}
				else if (groupType == AxisType.Seconds)
				{
					if (isInner && date.Second == groupIndex - 1)
					{
						result.Add(index);
					}
				}
				continue;
			}
			if (!(holder.lnu is int) && !(holder.lnu is double))
			{
				continue;
			}
			double value = 0.0;
			if (holder.lnu is int)
			{
				value = (int)holder.lnu;
			}
			else
			{
				value = (double)holder.lnu;
			}
			string bounds = entry.nww().ToString();
			if (bounds.IndexOf('<') != -1)
			{
				// The leading character is dropped and the test is strict: "<10" matches 9.5 but
				// not 10.
				double upper = ValueFormatter.ameo(bounds.Substring(1));
				if (value < upper)
				{
					result.Add(index);
				}
			}
			else if (bounds.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℋ", 11)) != -1)
			{
				// Text before the first '-' after the leading character is the low bound and text
				// after it is the high bound; both bounds are inclusive.
				int separator = bounds.IndexOf('-', 1);
				double low = ValueFormatter.ameo(bounds.Substring(0, separator));
				double high = ValueFormatter.ameo(bounds.Substring(separator + 1));
				if (value >= low && value <= high)
				{
					result.Add(index);
				}
			}
			else
			{
				// The first character is dropped and the test is strict: with bound text "x100",
				// 100.5 matches but 100 does not.
				double lower = ValueFormatter.ameo(bounds.Substring(1));
				if (value > lower)
				{
					result.Add(index);
				}
			}
		}
		// The indices are in ascending order.
		return result;
	}
}
