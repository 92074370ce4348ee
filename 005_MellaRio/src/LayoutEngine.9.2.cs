/*
 * Widens an axis's range and tick list so that per-point extents above and below each value fit
 * inside it, sets where axes are anchored based on their crossing axis, and fills a legend with
 * one entry per series. ComputeLevels reads each record's group, works out minus and plus amounts
 * for every point, and for stacked kinds first turns the value into a running total or a
 * percentage. Any extent that reaches the current maximum or minimum adds ticks one major unit at
 * a time. ProcessChildren applies AssignStates to four axes.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
	private static void ComputeLevels(DataSeries series, ItemCollection4 collection)
	{
		ArrayList tickValues = series.TickValues;
		// Horizontal modes read the alternate group and GetValue; all other modes read GetGroup
		// and GetXValue.
		bool alternate = series.GetAlignmentMode() == AlignmentMode.Horizontal || series.GetAlignmentMode() == AlignmentMode.HorizontalReversed;
		IList records = collection.GetItems();
		for (int seriesIndex = 0; seriesIndex < records.Count; seriesIndex++)
		{
			CellRecord5 record = (CellRecord5)records[seriesIndex];
			ValueKind kind = record.GetValueKind();
			SeriesGroup group;
			if (alternate)
			{
				group = record.GetAlternateGroup();
			}
			else
			{
				group = record.GetGroup();
			}
			// A record with no group, or whose direction is None, adds nothing to the range.
			if (group == null || group.GetDirection() == FillPattern4.None)
			{
				continue;
			}
			for (int pointIndex = 0; pointIndex < record.GetPoints().Count; pointIndex++)
			{
				ChartSeries point = record.GetPoints().ItemAt(pointIndex);
				double value = 0d;
				if (alternate)
				{
					value = point.GetValue();
				}
				else
				{
					value = point.GetXValue();
				}
				double minus = 0d;
				double plus = 0d;
				switch (group.GetValueType())
				{
					case Alignment4.Custom:
						// The custom lists may be shorter than the point list; points past their
						// end get 0.
						if (group.GetMinusValues().Count > pointIndex)
						{
							minus = group.ToDouble(group.GetMinusValues()[pointIndex]);
						}
						else
						{
							minus = 0d;
						}
						if (group.GetPlusValues().Count > pointIndex)
						{
							plus = group.ToDouble(group.GetPlusValues()[pointIndex]);
						}
						else
						{
							plus = 0d;
						}
						break;
					case Alignment4.FixedValue:
						minus = group.GetAmount();
						plus = minus;
						break;
					case Alignment4.Percentage:
						// For example, amount 5 and value -40 give 2 on each side.
						minus = group.GetAmount() * Math.Abs(value) / 100d;
						plus = group.GetAmount() * Math.Abs(value) / 100d;
						break;
				}

				// A stacked value becomes the total of same-sign values from earlier records at
				// this point, with zero counted as negative. Earlier values 3, -1 and 4 with this
				// value 2 give 9.
				if (alternate && (kind == ValueKind.ColumnStacked || kind == ValueKind.BarStacked))
				{
					double total = value;
					for (int previous = 0; previous < seriesIndex; previous++)
					{
						ChartSeries other = ((CellRecord5)records[previous]).GetPoints().ItemAt(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d && value > 0d)
							{
								total += otherValue;
							}
							if (otherValue <= 0d && value <= 0d)
							{
								total += otherValue;
							}
						}
					}
					value = total;
				}
				else if (alternate && (kind == ValueKind.ColumnPercentStacked || kind == ValueKind.BarPercentStacked))
				{
					double sum = value;
					double absoluteTotal = 0d;
					for (int previous = 0; previous < seriesIndex; previous++)
					{
						ChartSeries other = ((CellRecord5)records[previous]).GetPoints().ItemAt(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							if (otherValue > 0d && value > 0d)
							{
								sum += otherValue;
							}
							if (otherValue <= 0d && value <= 0d)
							{
								sum += otherValue;
							}
						}
					}
					for (int index = 0; index < records.Count; index++)
					{
						ChartSeries other = ((CellRecord5)records[index]).GetPoints().ItemAt(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							absoluteTotal += Math.Abs(otherValue);
						}
					}
					// The same-sign total becomes a percentage of the absolute sum of all records
					// at this point. With values 10, -30 and 60, the third record gets 10 + 60 =
					// 70, out of 100, so 70.
					value = sum * 100d / absoluteTotal;
					plus = absoluteTotal != 0d ? plus * 100d / absoluteTotal : 0d;
					minus = absoluteTotal != 0d ? minus * 100d / absoluteTotal : 0d;
				}

				// The tick list runs largest first: new top levels go in at index 0, and the
				// maximum is read back from there. For example, maximum 100, unit 20, value 90 and
				// plus 25 reach 115, so 120 is added (140 exceeds 135) and the maximum becomes
				// 120.
				if (plus > 0d && plus + value >= series.GetMaximum()
					&& (group.GetDirection() == FillPattern4.Both || group.GetDirection() == FillPattern4.Plus))
				{
					double level = series.GetMaximum() + series.GetMajorUnit();
					while (level <= plus + value + series.GetMajorUnit())
					{
						tickValues.Insert(0, level);
						level += series.GetMajorUnit();
					}
					series.SetMaximum((double)tickValues[0]);
				}

				// A negative minus amount under Minus direction is treated as an upward extent of
				// -minus.
				if (minus < 0d && -minus + value >= series.GetMaximum()
					&& (group.GetDirection() == FillPattern4.Both || group.GetDirection() == FillPattern4.Minus))
				{
					double level = series.GetMaximum() + series.GetMajorUnit();
					while (level <= -minus + value + series.GetMajorUnit())
					{
						tickValues.Insert(0, level);
						level += series.GetMajorUnit();
					}
					series.SetMaximum((double)tickValues[0]);
				}

				// New bottom levels are appended, so the last element becomes the minimum.
				if (minus > 0d && value - minus <= series.GetMinimum()
					&& (group.GetDirection() == FillPattern4.Both || group.GetDirection() == FillPattern4.Minus))
				{
					double level = series.GetMinimum() - series.GetMajorUnit();
					while (level >= value - minus - series.GetMajorUnit())
					{
						tickValues.Add(level);
						level -= series.GetMajorUnit();
					}
					series.SetMinimum((double)tickValues[tickValues.Count - 1]);
				}

				// A negative plus amount under Plus direction extends the range downward.
				if (plus < 0d && value + plus <= series.GetMinimum()
					&& (group.GetDirection() == FillPattern4.Both || group.GetDirection() == FillPattern4.Plus))
				{
					double level = series.GetMinimum() - series.GetMajorUnit();
					while (level >= value + plus - series.GetMajorUnit())
					{
						tickValues.Add(level);
						level -= series.GetMajorUnit();
					}
					series.SetMinimum((double)tickValues[tickValues.Count - 1]);
				}
			}
		}
	}

	private static void ProcessChildren(LayoutContext context, bool categoryFlipped, bool valueFlipped)
	{
		// Category axes take categoryFlipped and value axes take valueFlipped, primary before
		// secondary.
		AssignStates(context.GetPrimaryCategory(), categoryFlipped);
		AssignStates(context.GetPrimaryValue(), valueFlipped);
		AssignStates(context.GetSecondaryCategory(), categoryFlipped);
		AssignStates(context.GetSecondaryValue(), valueFlipped);
	}

	private static void AssignStates(DataSeries series, bool flipped)
	{
		DataSeries crossing = ValueFormatter.FindCrossingSeries(series);
		if (crossing == null)
		{
			return;
		}
		// The method carries on only when the crossed state and the auto-cross flag disagree:
		// crossed but not auto, or auto but not crossed.
		if (crossing.GetFlowState() == FlowState.Crossed)
		{
			if (crossing.IsAutoCross())
			{
				return;
			}
		}
		else if (!crossing.IsAutoCross())
		{
			return;
		}

		// The anchor is End when flipped differs from reversed, and Far otherwise.
		if (flipped)
		{
			if (!series.IsReversed())
			{
				series.SetAnchor(AnchorKind.End);
			}
			else
			{
				series.SetAnchor(AnchorKind.Far);
			}
		}
		else
		{
			if (!series.IsReversed())
			{
				series.SetAnchor(AnchorKind.Far);
			}
			else
			{
				series.SetAnchor(AnchorKind.End);
			}
		}

		// With orientation zero the anchor is mirrored, so the Far or End just set becomes Near or
		// Start.
		if (series.GetOrientation() != 0)
		{
			return;
		}
		switch (series.GetAnchor())
		{
			case AnchorKind.Start:
				series.SetAnchor(AnchorKind.End);
				break;
			case AnchorKind.Near:
				series.SetAnchor(AnchorKind.Far);
				break;
			case AnchorKind.Far:
				series.SetAnchor(AnchorKind.Near);
				break;
			case AnchorKind.End:
				series.SetAnchor(AnchorKind.Start);
				break;
		}
	}

	internal static void FillEntries(LayoutContext context)
	{
		ArrayList records = context.GetSeriesCollection().GetItems();
		EntryList entries = context.GetLegend().GetEntries();
		// Entries are appended to the existing list, one per record, each built with its record's
		// position in the collection.
		for (int index = 0; index < records.Count; index++)
		{
			CellRecord5 record = (CellRecord5)records[index];
			StyledText entry = new StyledText(context, context.GetOwner(), index);
			entry.SetText(record.GetName());
			entry.SetTag(EntryTag.Series);
			entry.SetSource(record);
			entries.Add(entry);
		}
	}
}
