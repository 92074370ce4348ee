/*
 * Widens a chart value range so that every error bar fits, chooses the side each range sits on,
 * and builds one entry per series. LayoutSeries walks each series and point and works out the
 * minus and plus amounts of the error bar. For stacked kinds it lifts the bar onto the earlier
 * series, and for the 100% kinds it rescales to percent. Whenever a bar end passes the range's
 * upper or lower value, it adds ticks at that end. ApplyNodeFlags picks a side from the child's
 * orientation and an inversion flag, and NormalizeNode maps the side it reads to a horizontal or
 * vertical edge kind.
 */
using System;
using System.Collections;

internal partial class ChartLayoutHelper
{
	/// <summary>
	/// Works on range in place, growing its tick list and its ends. Upper ticks are inserted at the
	/// front and lower ticks appended at the end, so the list is taken to run largest first.
	/// </summary>
	private static void LayoutSeries(ValueRange range, SeriesCollection seriesCollection)
	{
		ArrayList ticks = range.oym;
		// In value-axis modes the other point coordinate and the mux axis are used, otherwise muy.
		// Only the value-axis modes stack values below.
		bool useValueAxis = range.ozh() == DisplayMode.ValueAxis || range.ozh() == DisplayMode.ValueAxisReversed;
		IList seriesList = seriesCollection.arxy();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = (DataSeries)seriesList[seriesIndex];
			TokenKind kind = series.__n4a44dc15364204a80fe80e90();
			Axis errorBar = useValueAxis ? series.mux() : series.muy();
			// A series with no error-bar axis, or whose direction is None, leaves the range
			// unchanged.
			if (errorBar == null || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.None)
			{
				continue;
			}
			for (int pointIndex = 0; pointIndex < series.mvd().Count; pointIndex++)
			{
				DataPoint3 point = series.mvd().owq(pointIndex);
				double value = useValueAxis ? point.__n8527a891e224136950ff32ca() : point.__n7a61b53701befdae0eeeffae();
				double minus = 0.0;
				double plus = 0.0;
				switch (errorBar.__ne7f6c011776e8db7cd330b54())
				{
				case LabelPosition.Custom:
					// Custom amounts come per point from two lists, each entry passed through
					// aykn. A point past a list's end gets 0 on that side.
					minus = (errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex) ? errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0.0;
					plus = (errorBar.__nef2d127de37b942baad06145().Count > pointIndex) ? errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[pointIndex]) : 0.0;
					break;
				case LabelPosition.Fixed:
					minus = errorBar.__nd4735e3a265e16eee03f5971();
					plus = minus;
					break;
				case LabelPosition.Percentage:
					// The value's sign is dropped: an amount of 10 with a value of -50 gives 5 on
					// each side.
					minus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
					plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
					break;
				}
				if (useValueAxis)
				{
					// Earlier series at the same point are added only when their sign matches this
					// value, with zero counted as negative. For example, earlier values 3, -2 and
					// 4 with a value of 5 give 12.
					if (kind == TokenKind.StackedColumn || kind == TokenKind.StackedBar)
					{
						double total = value;
						for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
						{
							// An earlier series with no point at this index is skipped.
							DataPoint3 previous = ((DataSeries)seriesList[previousIndex]).mvd().owq(pointIndex);
							if (previous == null)
							{
								continue;
							}
							double previousValue = previous.__n8527a891e224136950ff32ca();
							if (previousValue > 0.0 && value > 0.0)
							{
								total += previousValue;
							}
							if (previousValue <= 0.0 && value <= 0.0)
							{
								total += previousValue;
							}
						}
						value = total;
					}
					else if (kind == TokenKind.StackedColumn100 || kind == TokenKind.StackedBar100)
					{
						double total = value;
						double absoluteSum = 0.0;
						for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
						{
							DataPoint3 previous = ((DataSeries)seriesList[previousIndex]).mvd().owq(pointIndex);
							if (previous == null)
							{
								continue;
							}
							double previousValue = previous.__n8527a891e224136950ff32ca();
							if (previousValue > 0.0 && value > 0.0)
							{
								total += previousValue;
							}
							if (previousValue <= 0.0 && value <= 0.0)
							{
								total += previousValue;
							}
						}
						// The divisor sums absolute values over every series at this point, later
						// ones included. With values 2, -3 and 5 for the third series, the total
						// is 7 and the sum is 10, so the value becomes 70.
						for (int otherIndex = 0; otherIndex < seriesList.Count; otherIndex++)
						{
							DataPoint3 other = ((DataSeries)seriesList[otherIndex]).mvd().owq(pointIndex);
							if (other != null)
							{
								double otherValue = other.__n8527a891e224136950ff32ca();
								absoluteSum += Math.Abs(otherValue);
							}
						}
						value = total * 100.0 / absoluteSum;
						// Both amounts scale by the same sum, and fall to 0 when the sum is zero.
						plus = absoluteSum != 0.0 ? plus * 100.0 / absoluteSum : 0.0;
						minus = absoluteSum != 0.0 ? minus * 100.0 / absoluteSum : 0.0;
					}
				}
				// Ticks one increment apart are pushed to the front until they pass the bar top by
				// an increment. For example, with an upper value of 10, an increment of 2, a value
				// of 9 and a plus of 4, ticks 12 and 14 are inserted, and 14 lands at index 0 and
				// is handed to the range.
				if (plus > 0.0 && plus + value >= range.__nb17ef6d19c7a5b1ee83b907c() && (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Plus))
				{
					double tick = range.__nb17ef6d19c7a5b1ee83b907c() + range.__n8527a891e224136950ff32ca();
					while (tick <= plus + value + range.__n8527a891e224136950ff32ca())
					{
						ticks.Insert(0, tick);
						tick += range.__n8527a891e224136950ff32ca();
					}
					range.__n4e07408562bedb8b60ce05c1((double)ticks[0]);
				}
				// A negative minus amount raises value - minus, so it is tested against the upper
				// value, and only for the directions Both or Minus.
				if (minus < 0.0 && value - minus >= range.__nb17ef6d19c7a5b1ee83b907c() && (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Minus))
				{
					double tick = range.__nb17ef6d19c7a5b1ee83b907c() + range.__n8527a891e224136950ff32ca();
					while (tick <= value - minus + range.__n8527a891e224136950ff32ca())
					{
						ticks.Insert(0, tick);
						tick += range.__n8527a891e224136950ff32ca();
					}
					range.__n4e07408562bedb8b60ce05c1((double)ticks[0]);
				}
				// Ticks one increment apart are appended below the lower value until they pass the
				// bar bottom by an increment, and the last and smallest one is handed to the
				// range.
				if (minus > 0.0 && value - minus <= range.__nf5ca38f748a1d6eaf726b8a4() && (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Minus))
				{
					double tick = range.__nf5ca38f748a1d6eaf726b8a4() - range.__n8527a891e224136950ff32ca();
					while (tick >= value - minus - range.__n8527a891e224136950ff32ca())
					{
						ticks.Add(tick);
						tick -= range.__n8527a891e224136950ff32ca();
					}
					range.__nef2d127de37b942baad06145((double)ticks[ticks.Count - 1]);
				}
				// A negative plus amount lowers the bar end, so it extends the lower end the same
				// way the minus side does.
				if (plus < 0.0 && value + plus <= range.__nf5ca38f748a1d6eaf726b8a4() && (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Plus))
				{
					double tick = range.__nf5ca38f748a1d6eaf726b8a4() - range.__n8527a891e224136950ff32ca();
					while (tick >= value + plus - range.__n8527a891e224136950ff32ca())
					{
						ticks.Add(tick);
						tick -= range.__n8527a891e224136950ff32ca();
					}
					range.__nef2d127de37b942baad06145((double)ticks[ticks.Count - 1]);
				}
			}
		}
	}

	private static void LayoutChildren(ChartModel2 model, bool primaryInverted, bool secondaryInverted)
	{
		// The first and third ranges follow primaryInverted, and the second and fourth follow
		// secondaryInverted.
		ApplyNodeFlags(model.__n4a44dc15364204a80fe80e90(), primaryInverted);
		ApplyNodeFlags(model.ahbt(), secondaryInverted);
		ApplyNodeFlags(model.ahbz(), primaryInverted);
		ApplyNodeFlags(model.ahca(), secondaryInverted);
	}

	internal static void ApplyNodeFlags(ValueRange range, bool inverted)
	{
		// When no child resolves, the range keeps its current side.
		ValueRange child = LabelLayout2.ResolveChildItem(range);
		if (child == null)
		{
			return;
		}
		// This holds when exactly one of two checks is true: the child's value is Vertical, or its
		// flag is set.
		bool crosses = (child.__nef2d127de37b942baad06145() == Alignment3.Vertical) != child.__n44cb730c420480a0477b505a();
		bool sameDirection = inverted == range.ozc();
		// Crossing picks Top or Right, otherwise Bottom or Left, taking the first of each pair
		// when inverted equals ozc.
		if (crosses)
		{
			range.ozb(sameDirection ? AlignmentMode.Top : AlignmentMode.Right);
		}
		else
		{
			range.ozb(sameDirection ? AlignmentMode.Bottom : AlignmentMode.Left);
		}
		// A nonzero value keeps the chosen side. Zero mirrors it, so Top becomes Bottom.
		if (range.__n6f4b6612125fb3a0daecd279() != 0)
		{
			return;
		}
		switch (range.oza())
		{
		case AlignmentMode.Left:
			range.ozb(AlignmentMode.Right);
			break;
		case AlignmentMode.Bottom:
			range.ozb(AlignmentMode.Top);
			break;
		case AlignmentMode.Top:
			range.ozb(AlignmentMode.Bottom);
			break;
		case AlignmentMode.Right:
			range.ozb(AlignmentMode.Left);
			break;
		}
	}

	private static void LayoutRoot(ChartModel2 model)
	{
		NormalizeNode(model.__n4a44dc15364204a80fe80e90());
		NormalizeNode(model.ahbt());
		NormalizeNode(model.ahbz());
		NormalizeNode(model.ahca());
	}

	/// <summary>
	/// Top and Bottom map to a horizontal edge kind, and Left and Right to a vertical one, each
	/// reversed when oyo is true. Any other side sets nothing.
	/// </summary>
	private static void NormalizeNode(ValueRange range)
	{
		if (range.oza() == AlignmentMode.Bottom)
		{
			range.ozb(range.oyo ? EdgeKind2.HorizontalReversed : EdgeKind2.Horizontal);
		}
		if (range.oza() == AlignmentMode.Top)
		{
			range.ozb(range.oyo ? EdgeKind2.HorizontalReversed : EdgeKind2.Horizontal);
		}
		if (range.oza() == AlignmentMode.Left)
		{
			range.ozb(range.oyo ? EdgeKind2.VerticalReversed : EdgeKind2.Vertical);
		}
		if (range.oza() == AlignmentMode.Right)
		{
			range.ozb(range.oyo ? EdgeKind2.VerticalReversed : EdgeKind2.Vertical);
		}
	}

	/// <summary>
	/// Appends one entry per series in series order. Each entry is built from the model, a model
	/// value and the series index, then given the series' value, the Series kind and the series
	/// itself.
	/// </summary>
	internal static void BuildEntries(ChartModel2 model)
	{
		ArrayList seriesList = model.ahbx().arxy();
		PageCollection entries = model.ahbv().ayll();
		for (int index = 0; index < seriesList.Count; index++)
		{
			DataSeries series = (DataSeries)seriesList[index];
			EntryLink entry = new EntryLink(model, model.__ne629fa6598d732768f7c726b(), index);
			entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
			entry.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
			entry.__n5feceb66ffc86f38d952786c(series);
			entries.__n5feceb66ffc86f38d952786c(entry);
		}
	}
}
