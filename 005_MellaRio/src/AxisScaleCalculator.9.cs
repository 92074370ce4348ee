/*
 * Grows an axis's range and tick list so each series' extents fit, picks a placement kind for each
 * chart axis, turns that kind into a node flag, and adds one legend entry per series. ApplySeries
 * walks every point of every item. It takes the minus/plus extents from the series settings and,
 * for stacked kinds, adds in earlier series. It then extends the ticks and the maximum or minimum
 * in major-unit steps. ResetNode reads the block kind that SetNodeState writes, so SetNodeState
 * must run first.
 */
using System;
using System.Collections;

internal partial class AxisScaleCalculator
{
	private static void ApplySeries(LayoutNode axis, ItemList itemList)
	{
		ArrayList ticks = axis.TickValues;
		// Bottom and top axes read each item's X series and point values; other positions read the
		// Y series and point X values.
		bool horizontal = axis.GetPosition() == NodeKind2.Bottom || axis.GetPosition() == NodeKind2.Top;
		IList items = itemList.GetItems();
		for (int seriesIndex = 0; seriesIndex < items.Count; seriesIndex++)
		{
			CellItem item = (CellItem)items[seriesIndex];
			CellKind4 kind = item.GetKind();
			DataSeries bars = horizontal ? item.GetXSeries() : item.GetYSeries();
			// Items with no series or a None position state add no extents.
			if (bars == null || bars.GetPositionState() == PositionState.None)
			{
				continue;
			}
			for (int pointIndex = 0; pointIndex < item.GetPoints().Count; pointIndex++)
			{
				DataPoint2 point = item.GetPoints().GetAt(pointIndex);
				double value = horizontal ? point.GetValue() : point.GetXValue();
				double minus = 0.0;
				double plus = 0.0;
				switch (bars.GetValueType())
				{
				case LabelAlignment.Custom:
					// Per-point extents; a point past the end of either list gets 0 on that side.
					minus = (bars.GetMinusValues().Count > pointIndex) ? bars.ConvertValue(bars.GetMinusValues()[pointIndex]) : 0.0;
					plus = (bars.GetPlusValues().Count > pointIndex) ? bars.ConvertValue(bars.GetPlusValues()[pointIndex]) : 0.0;
					break;
				case LabelAlignment.Fixed:
					minus = bars.GetAmount();
					plus = minus;
					break;
				case LabelAlignment.Percentage:
					// Both sides scale with the value's magnitude, e.g. amount 10 and value -40
					// give 4 on each side.
					minus = bars.GetAmount() * Math.Abs(value) / 100.0;
					plus = bars.GetAmount() * Math.Abs(value) / 100.0;
					break;
				}
				// Only earlier series of the same sign add into the running total; e.g. earlier
				// values 3 and -2 with value 5 give 8.
				if (horizontal && (kind == CellKind4.StackedMarkers || kind == CellKind4.Stacked))
				{
					double total = value;
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint2 other = ((CellItem)items[i]).GetPoints().GetAt(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue > 0.0 && value > 0.0)
						{
							total += otherValue;
						}
						if (otherValue <= 0.0 && value <= 0.0)
						{
							total += otherValue;
						}
					}
					value = total;
				}
				else if (horizontal && (kind == CellKind4.Stacked100Markers || kind == CellKind4.Stacked100))
				{
					double total = value;
					double sum = 0.0;
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint2 other = ((CellItem)items[i]).GetPoints().GetAt(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue > 0.0 && value > 0.0)
						{
							total += otherValue;
						}
						if (otherValue <= 0.0 && value <= 0.0)
						{
							total += otherValue;
						}
					}
					// Absolute values of every series at this point, including the current one.
					for (int i = 0; i < items.Count; i++)
					{
						DataPoint2 other = ((CellItem)items[i]).GetPoints().GetAt(pointIndex);
						if (other != null)
						{
							double otherValue = other.GetValue();
							sum += Math.Abs(otherValue);
						}
					}
					// Rescales to percent of the column; e.g. values 2, 3, 5 give 20, 50 and 100
					// for the three series.
					value = total * 100.0 / sum;
					plus = sum != 0.0 ? plus * 100.0 / sum : 0.0;
					minus = sum != 0.0 ? minus * 100.0 / sum : 0.0;
				}
				// New ticks go in at the front, so ticks[0] holds the largest. E.g. maximum 10,
				// unit 5 and value 12 with plus 4 insert 15 and 20, and the maximum becomes 20.
				if (plus > 0.0 && plus + value >= axis.GetMaximum() && (bars.GetPositionState() == PositionState.Both || bars.GetPositionState() == PositionState.Plus))
				{
					double tick = axis.GetMaximum() + axis.GetMajorUnit();
					while (tick <= plus + value + axis.GetMajorUnit())
					{
						ticks.Insert(0, tick);
						tick += axis.GetMajorUnit();
					}
					axis.SetMaximum((double)ticks[0]);
				}
				// A negative minus reaches upward, so it is handled like a plus.
				if (minus < 0.0 && -minus + value >= axis.GetMaximum() && (bars.GetPositionState() == PositionState.Both || bars.GetPositionState() == PositionState.Minus))
				{
					double tick = axis.GetMaximum() + axis.GetMajorUnit();
					while (tick <= -minus + value + axis.GetMajorUnit())
					{
						ticks.Insert(0, tick);
						tick += axis.GetMajorUnit();
					}
					axis.SetMaximum((double)ticks[0]);
				}
				// New ticks go on the end, so the last entry is the smallest. E.g. minimum 0, unit
				// 5 and value 3 with minus 6 add -5, and the minimum becomes -5.
				if (minus > 0.0 && value - minus <= axis.GetMinimum() && (bars.GetPositionState() == PositionState.Both || bars.GetPositionState() == PositionState.Minus))
				{
					double tick = axis.GetMinimum() - axis.GetMajorUnit();
					while (tick >= value - minus - axis.GetMajorUnit())
					{
						ticks.Add(tick);
						tick -= axis.GetMajorUnit();
					}
					axis.SetMinimum((double)ticks[ticks.Count - 1]);
				}
				if (plus < 0.0 && value + plus <= axis.GetMinimum() && (bars.GetPositionState() == PositionState.Both || bars.GetPositionState() == PositionState.Plus))
				{
					double tick = axis.GetMinimum() - axis.GetMajorUnit();
					while (tick >= value + plus - axis.GetMajorUnit())
					{
						ticks.Add(tick);
						tick -= axis.GetMajorUnit();
					}
					axis.SetMinimum((double)ticks[ticks.Count - 1]);
				}
			}
		}
	}

	/// <summary>
	/// The first flag goes to both category axes and the second to both value axes.
	/// </summary>
	private static void VisitChildrenPair(ChartSeries chart, bool first, bool second)
	{
		SetNodeState(chart.GetPrimaryCategoryAxis(), first);
		SetNodeState(chart.GetPrimaryValueAxis(), second);
		SetNodeState(chart.GetSecondaryCategoryAxis(), first);
		SetNodeState(chart.GetSecondaryValueAxis(), second);
	}

	internal static void SetNodeState(LayoutNode node, bool primary)
	{
		// With no resolved target the node keeps its previous block kind.
		LayoutNode target = LabelRenderer.ResolveTarget(node);
		if (target == null)
		{
			return;
		}
		bool atMaximum = target.GetAlignment() == AlignmentMode.Maximum;
		// End kinds apply when exactly one of "aligned at maximum" and "flipped" holds. Inner
		// applies when the flag matches the node's reversed state.
		if (atMaximum != target.IsFlipped())
		{
			if (primary == node.IsReversed())
			{
				node.SetBlockKind(BlockKind.InnerEnd);
			}
			else
			{
				node.SetBlockKind(BlockKind.OuterEnd);
			}
		}
		else
		{
			if (primary == node.IsReversed())
			{
				node.SetBlockKind(BlockKind.InnerStart);
			}
			else
			{
				node.SetBlockKind(BlockKind.OuterStart);
			}
		}
		// Zero orientation swaps start with end and keeps inner or outer.
		if (node.GetOrientation() == 0)
		{
			switch (node.GetBlockKind())
			{
			case BlockKind.OuterStart:
				node.SetBlockKind(BlockKind.OuterEnd);
				break;
			case BlockKind.InnerStart:
				node.SetBlockKind(BlockKind.InnerEnd);
				break;
			case BlockKind.InnerEnd:
				node.SetBlockKind(BlockKind.InnerStart);
				break;
			case BlockKind.OuterEnd:
				node.SetBlockKind(BlockKind.OuterStart);
				break;
			}
		}
	}

	private static void ResetTree(ChartSeries chart)
	{
		ResetNode(chart.GetPrimaryCategoryAxis());
		ResetNode(chart.GetPrimaryValueAxis());
		ResetNode(chart.GetSecondaryCategoryAxis());
		ResetNode(chart.GetSecondaryValueAxis());
	}

	/// <summary>
	/// Inner kinds map to Near or Far, and outer kinds map to High or Low, with IsInside choosing
	/// the first. Other kinds leave the flag unchanged.
	/// </summary>
	private static void ResetNode(LayoutNode node)
	{
		if (node.GetBlockKind() == BlockKind.InnerStart)
		{
			if (node.IsInside)
			{
				node.SetNodeFlag(NodeFlag.Near);
			}
			else
			{
				node.SetNodeFlag(NodeFlag.Far);
			}
		}
		if (node.GetBlockKind() == BlockKind.InnerEnd)
		{
			if (node.IsInside)
			{
				node.SetNodeFlag(NodeFlag.Near);
			}
			else
			{
				node.SetNodeFlag(NodeFlag.Far);
			}
		}
		if (node.GetBlockKind() == BlockKind.OuterStart)
		{
			if (node.IsInside)
			{
				node.SetNodeFlag(NodeFlag.High);
			}
			else
			{
				node.SetNodeFlag(NodeFlag.Low);
			}
		}
		if (node.GetBlockKind() == BlockKind.OuterEnd)
		{
			if (node.IsInside)
			{
				node.SetNodeFlag(NodeFlag.High);
			}
			else
			{
				node.SetNodeFlag(NodeFlag.Low);
			}
		}
	}

	internal static void BuildEntries(ChartSeries chart)
	{
		ArrayList arrayList = chart.GetItemList().GetItems();
		SegmentList segments = chart.GetLegend().GetSegments();
		for (int i = 0; i < arrayList.Count; i++)
		{
			CellItem item = (CellItem)arrayList[i];
			// Each box carries the item's index, so legend segments follow item order.
			LayoutBox box = new LayoutBox(chart, chart.GetOwner(), i);
			box.Assign(item.GetTitle());
			box.Assign(BoxKind.Series);
			box.Assign(item);
			segments.AppendSegment(box);
		}
	}
}
