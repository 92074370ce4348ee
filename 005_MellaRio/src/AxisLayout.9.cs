/*
 * Widens an axis scale's tick list so that the error bars of every series fit inside it, sets the
 * side of each of a sheet's four scales from the scale it crosses, and adds one entry per series
 * to a sheet's node list. ComputeRunningTotals reads the scale's upper bound, lower bound and
 * step, and writes a new bound back whenever it adds ticks. Later points and series are therefore
 * checked against the range already widened.
 */
using System;
using System.Collections;

internal partial struct AxisLayout
{
	private static void ComputeRunningTotals(AxisScale scale, SeriesList seriesList)
	{
		ArrayList ticks = scale.arsx;
		// Stacked totals are only built when this is true. It also picks which bar set (agvv or
		// agvw) and which point getter are read.
		bool useValues = scale.artt() == AlignmentMode3.Value || scale.artt() == AlignmentMode3.SecondaryValue;
		IList series = seriesList.ovl();
		for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
		{
			DataSeries current = (DataSeries)series[seriesIndex];
			TokenKind kind = current.__n4a44dc15364204a80fe80e90();
			AxisModel bars = useValues ? current.agvv() : current.agvw();
			// A series with no bars, or whose bars show neither side, cannot widen the axis.
			if (bars == null || bars.__n4e07408562bedb8b60ce05c1() == CursorState.None)
			{
				continue;
			}
			for (int pointIndex = 0; pointIndex < current.agwb().Count; pointIndex++)
			{
				DataPoint point = current.agwb().hik(pointIndex);
				double value = useValues ? point.__n8527a891e224136950ff32ca() : point.__n9f14025af0065b30e47e23eb();
				double minus = 0d;
				double plus = 0d;
				switch (bars.__ne7f6c011776e8db7cd330b54())
				{
				case LabelAlignment.Custom:
					// A Custom bar list shorter than the point count gives 0 for the points it
					// does not cover.
					minus = bars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? bars.ybj(bars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
					plus = bars.__nef2d127de37b942baad06145().Count > pointIndex ? bars.ybj(bars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
					break;
				case LabelAlignment.Fixed:
					minus = bars.__nd4735e3a265e16eee03f5971();
					plus = minus;
					break;
				case LabelAlignment.Percentage:
					// With a setting of 10 and a value of -40, both minus and plus become 4.
					minus = bars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					plus = bars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					break;
				}
				if (useValues && (kind == TokenKind.LineStacked || kind == TokenKind.ColumnStacked))
				{
					double total = value;
					for (int i = 0; i < seriesIndex; i++)
					{
						// A point missing from an earlier series is skipped rather than counted as
						// zero.
						DataPoint previous = ((DataSeries)series[i]).agwb().hik(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						// Only earlier values with the same sign as this one are added, and zero
						// counts with the negatives. With earlier values 3 and -2 and a current
						// value of 5, the total is 8.
						if ((previousValue > 0d && value > 0d) || (previousValue <= 0d && value <= 0d))
						{
							total += previousValue;
						}
					}
					value = total;
				}
				else if (useValues && (kind == TokenKind.LineStacked100 || kind == TokenKind.ColumnStacked100))
				{
					double total = value;
					double absoluteSum = 0d;
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint previous = ((DataSeries)series[i]).agwb().hik(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						if ((previousValue > 0d && value > 0d) || (previousValue <= 0d && value <= 0d))
						{
							total += previousValue;
						}
					}
					for (int i = 0; i < series.Count; i++)
					{
						DataPoint other = ((DataSeries)series[i]).agwb().hik(pointIndex);
						if (other != null)
						{
							absoluteSum += Math.Abs(other.__n8527a891e224136950ff32ca());
						}
					}
					// Converts to a percentage of the column's absolute sum. For points 2, 3 and
					// 5, the third series gets 10 * 100 / 10 = 100.
					value = total * 100d / absoluteSum;
					plus = absoluteSum != 0d ? plus * 100d / absoluteSum : 0d;
					minus = absoluteSum != 0d ? minus * 100d / absoluteSum : 0d;
				}
				CursorState include = bars.__n4e07408562bedb8b60ce05c1();
				bool showsPlus = include == CursorState.Both || include == CursorState.Plus;
				bool showsMinus = include == CursorState.Both || include == CursorState.Minus;
				// The upper bound is raised one step at a time until it passes value + plus. With
				// a bound of 10, a step of 2, a value of 9 and a plus of 3, ticks 12 and 14 are
				// inserted. Each tick goes in at index 0, so ticks[0] is the largest tick and
				// becomes the new bound.
				if (plus > 0d && plus + value >= scale.__nb17ef6d19c7a5b1ee83b907c() && showsPlus)
				{
					double tick = scale.__nb17ef6d19c7a5b1ee83b907c() + scale.__n8527a891e224136950ff32ca();
					while (tick <= plus + value + scale.__n8527a891e224136950ff32ca())
					{
						ticks.Insert(0, tick);
						tick += scale.__n8527a891e224136950ff32ca();
					}
					scale.artt((double)ticks[0]);
				}
				// A negative minus reaches upward by -minus, so it is handled like the plus case
				// above.
				if (minus < 0d && -minus + value >= scale.__nb17ef6d19c7a5b1ee83b907c() && showsMinus)
				{
					double tick = scale.__nb17ef6d19c7a5b1ee83b907c() + scale.__n8527a891e224136950ff32ca();
					while (tick <= -minus + value + scale.__n8527a891e224136950ff32ca())
					{
						ticks.Insert(0, tick);
						tick += scale.__n8527a891e224136950ff32ca();
					}
					scale.artt((double)ticks[0]);
				}
				// This mirrors the upward case: ticks are appended going down, and the last tick
				// becomes the new lower bound.
				if (minus > 0d && value - minus <= scale.__nf5ca38f748a1d6eaf726b8a4() && showsMinus)
				{
					double tick = scale.__nf5ca38f748a1d6eaf726b8a4() - scale.__n8527a891e224136950ff32ca();
					while (tick >= value - minus - scale.__n8527a891e224136950ff32ca())
					{
						ticks.Add(tick);
						tick -= scale.__n8527a891e224136950ff32ca();
					}
					scale.__nef2d127de37b942baad06145((double)ticks[ticks.Count - 1]);
				}
				if (plus < 0d && value + plus <= scale.__nf5ca38f748a1d6eaf726b8a4() && showsPlus)
				{
					double tick = scale.__nf5ca38f748a1d6eaf726b8a4() - scale.__n8527a891e224136950ff32ca();
					while (tick >= value + plus - scale.__n8527a891e224136950ff32ca())
					{
						ticks.Add(tick);
						tick -= scale.__n8527a891e224136950ff32ca();
					}
					scale.__nef2d127de37b942baad06145((double)ticks[ticks.Count - 1]);
				}
			}
		}
	}

	/// <summary>
	/// The first and third scales take the primary flag, and the second and fourth take the
	/// secondary flag.
	/// </summary>
	private static void VisitNodes(Worksheet3 sheet, bool primary, bool secondary)
	{
		SetNodeState(sheet.__n3fdba35f04dc8c462986c992(), primary);
		SetNodeState(sheet.aldm(), secondary);
		SetNodeState(sheet.alds(), primary);
		SetNodeState(sheet.aldt(), secondary);
	}

	private static void SetNodeState(AxisScale scale, bool primary)
	{
		// A scale with no crossing scale keeps its current side.
		AxisScale crossing = ChartRenderer.ums(scale);
		if (crossing == null)
		{
			return;
		}
		bool atMaximum = crossing.__nef2d127de37b942baad06145() == Alignment2.Maximum;
		bool reversed = crossing.__n73475cb40a568e8da8a045ce();
		bool vertical = scale.arto();
		// Crossing at Maximum and a reversed crossing scale cancel each other out. When exactly
		// one of them holds, a primary scale goes to the far side (Right or Top) instead of the
		// near side.
		if (atMaximum != reversed)
		{
			if (primary)
			{
				scale.artm(vertical ? AxisKind2.Right : AxisKind2.Top);
			}
			else
			{
				scale.artm(vertical ? AxisKind2.Left : AxisKind2.Bottom);
			}
		}
		else
		{
			if (primary)
			{
				scale.artm(vertical ? AxisKind2.Left : AxisKind2.Bottom);
			}
			else
			{
				scale.artm(vertical ? AxisKind2.Right : AxisKind2.Top);
			}
		}
		// When this value is zero, the side chosen above is swapped for its opposite.
		if ((int)scale.__n6f4b6612125fb3a0daecd279() != 0)
		{
			return;
		}
		switch (scale.artl())
		{
		case AxisKind2.Bottom:
			scale.artm(AxisKind2.Top);
			break;
		case AxisKind2.Left:
			scale.artm(AxisKind2.Right);
			break;
		case AxisKind2.Right:
			scale.artm(AxisKind2.Left);
			break;
		case AxisKind2.Top:
			scale.artm(AxisKind2.Bottom);
			break;
		}
	}

	internal static void BuildEntries(Worksheet3 sheet)
	{
		ArrayList seriesList = sheet.aldq().ovl();
		NodeList entries = sheet.aldo().ayho();
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries series = (DataSeries)seriesList[index];
			// Each entry is built with its position in the series list, so the entry order follows
			// the series order.
			Node entry = new Node(sheet, sheet.__ne629fa6598d732768f7c726b(), index);
			entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
			entry.__n5feceb66ffc86f38d952786c(EntryMarker.Series);
			entry.__n5feceb66ffc86f38d952786c(series);
			entries.__n5feceb66ffc86f38d952786c(entry);
		}
	}
}
