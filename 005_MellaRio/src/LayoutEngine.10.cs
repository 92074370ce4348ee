/*
 * For each series that has error bars, works out each point's lower and upper error extents,
 * shifts the point value for stacked and 100%-stacked kinds, and extends the canvas tick list past
 * its bounds whenever a bar would cross them. VisitChildren passes four axes of a plot area to
 * ApplyAnchors, which picks each axis's alignment from its range target's orientation and the
 * transposed flag. BuildLinks adds one Cell5 per series, in series order, to the category list.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
	private static void BuildSeries(Canvas2 canvas, SeriesCollection2 collection)
	{
		ArrayList arrayList = canvas.artn;
		// flag picks which error-bar object and which point value are read, and stacking is
		// adjusted only when it is set.
		bool flag = canvas.aruj() == DisplayMode.Horizontal || canvas.aruj() == DisplayMode.HorizontalReversed;
		IList seriesList = collection.owa();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			Series2 series = (Series2)seriesList[seriesIndex];
			TokenKind kind = series.__n4a44dc15364204a80fe80e90();
			BarRenderer errorBar = flag ? series.agwl() : series.agwm();
			// Series with no error-bar object, or one whose ScaleKind is None, add no ticks.
			if (errorBar == null || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.None)
			{
				continue;
			}
			for (int pointIndex = 0; pointIndex < series.agwr().Count; pointIndex++)
			{
				DataPoint2 point = series.agwr().hiz(pointIndex);
				double value = 0d;
				if (flag)
				{
					value = point.__n8527a891e224136950ff32ca();
				}
				else
				{
					value = point.__n9f14025af0065b30e47e23eb();
				}

				double minus = 0d;
				double plus = 0d;
				switch (errorBar.__ne7f6c011776e8db7cd330b54())
				{
				// Custom reads per-point entries; a point past the end of either list gets 0 on
				// that side.
				case LabelPosition.Custom:
					if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
					{
						minus = errorBar.yby(errorBar.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
					}
					else
					{
						minus = 0d;
					}
					if (errorBar.__nef2d127de37b942baad06145().Count > pointIndex)
					{
						plus = errorBar.yby(errorBar.__nef2d127de37b942baad06145()[pointIndex]);
					}
					else
					{
						plus = 0d;
					}
					break;
				case LabelPosition.Fixed:
					minus = errorBar.__nd4735e3a265e16eee03f5971();
					plus = minus;
					break;
				case LabelPosition.Percentage:
					// Percentage uses the magnitude of the value, so amount 10 with value -50
					// gives 5 on both sides.
					minus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					break;
				}

				// Only same-sign earlier values are summed, so the bar sits at its stack top: at
				// index 2 with value 4 and earlier values 3 and -2, total is 7.
				if (flag && (kind == TokenKind.ColumnStacked || kind == TokenKind.BarStacked))
				{
					double total = value;
					for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
					{
						DataPoint2 previous = ((Series2)seriesList[previousIndex]).agwr().hiz(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						if (previousValue > 0d && value > 0d)
						{
							total += previousValue;
						}
						if (previousValue <= 0d && value <= 0d)
						{
							total += previousValue;
						}
					}
					value = total;
				}
				else if (flag && (kind == TokenKind.ColumnStacked100 || kind == TokenKind.BarStacked100))
				{
					double total = value;
					double sum = 0d;
					for (int previousIndex = 0; previousIndex < seriesIndex; previousIndex++)
					{
						DataPoint2 previous = ((Series2)seriesList[previousIndex]).agwr().hiz(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						if (previousValue > 0d && value > 0d)
						{
							total += previousValue;
						}
						if (previousValue <= 0d && value <= 0d)
						{
							total += previousValue;
						}
					}
					// sum adds magnitudes over every series at this point, including later ones.
					for (int otherIndex = 0; otherIndex < seriesList.Count; otherIndex++)
					{
						DataPoint2 other = ((Series2)seriesList[otherIndex]).agwr().hiz(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.__n8527a891e224136950ff32ca();
						sum += Math.Abs(otherValue);
					}
					// With values 3, -2 and 4 at index 2, total is 7 and sum is 9, so value
					// becomes about 77.8 and both extents are scaled by 100/9.
					value = total * 100d / sum;
					plus = sum != 0d ? plus * 100d / sum : 0d;
					minus = sum != 0d ? minus * 100d / sum : 0d;
				}

				if (plus > 0d && plus + value >= canvas.__nb17ef6d19c7a5b1ee83b907c()
					&& ((int)errorBar.__n4e07408562bedb8b60ce05c1() == (int)ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Plus))
				{
					// Ticks grow upward by the step from the current upper bound until one passes
					// the bar end by a step: with bound 100, step 20, value 95 and plus 15, only
					// 120 is inserted.
					double tick = canvas.__nb17ef6d19c7a5b1ee83b907c() + canvas.__n8527a891e224136950ff32ca();
					while (tick <= plus + value + canvas.__n8527a891e224136950ff32ca())
					{
						// Inserting at index 0 leaves the largest new tick first, and that is the
						// value handed back to the canvas.
						arrayList.Insert(0, tick);
						tick += canvas.__n8527a891e224136950ff32ca();
					}
					canvas.aruj((double)arrayList[0]);
				}

				if (minus < 0d && -minus + value >= canvas.__nb17ef6d19c7a5b1ee83b907c()
					&& (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Minus))
				{
					double tick = canvas.__nb17ef6d19c7a5b1ee83b907c() + canvas.__n8527a891e224136950ff32ca();
					while (tick <= -minus + value + canvas.__n8527a891e224136950ff32ca())
					{
						arrayList.Insert(0, tick);
						tick += canvas.__n8527a891e224136950ff32ca();
					}
					canvas.aruj((double)arrayList[0]);
				}

				if (minus > 0d && value - minus <= canvas.__nf5ca38f748a1d6eaf726b8a4()
					&& (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Minus))
				{
					double tick = canvas.__nf5ca38f748a1d6eaf726b8a4() - canvas.__n8527a891e224136950ff32ca();
					while (tick >= value - minus - canvas.__n8527a891e224136950ff32ca())
					{
						// Downward ticks are appended, so the smallest new tick ends up last in
						// the list.
						arrayList.Add(tick);
						tick -= canvas.__n8527a891e224136950ff32ca();
					}
					canvas.__nef2d127de37b942baad06145((double)arrayList[arrayList.Count - 1]);
				}

				if (plus < 0d && value + plus <= canvas.__nf5ca38f748a1d6eaf726b8a4()
					&& (errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Both || errorBar.__n4e07408562bedb8b60ce05c1() == ScaleKind.Plus))
				{
					double tick = canvas.__nf5ca38f748a1d6eaf726b8a4() - canvas.__n8527a891e224136950ff32ca();
					while (tick >= value + plus - canvas.__n8527a891e224136950ff32ca())
					{
						arrayList.Add(tick);
						tick -= canvas.__n8527a891e224136950ff32ca();
					}
					canvas.__nef2d127de37b942baad06145((double)arrayList[arrayList.Count - 1]);
				}
			}
		}
	}

	private static void VisitChildren(PlotArea2 plotArea, bool categoryTransposed, bool valueTransposed)
	{
		// The first and third axes use categoryTransposed and the other two use valueTransposed.
		ApplyAnchors(plotArea.__n3fdba35f04dc8c462986c992(), categoryTransposed);
		ApplyAnchors(plotArea.alec(), valueTransposed);
		ApplyAnchors(plotArea.alei(), categoryTransposed);
		ApplyAnchors(plotArea.alej(), valueTransposed);
	}

	private static void ApplyAnchors(Canvas2 axis, bool transposed)
	{
		Canvas2 target = LabelLayout.SelectRangeTarget(axis);
		// An axis with no range target keeps its alignment.
		if (target == null)
		{
			return;
		}
		bool vertical = target.__nef2d127de37b942baad06145() == Alignment3.Vertical;
		// A mismatch between the target's orientation and its flag gives a left/right alignment,
		// and a match gives top/bottom; arue() swaps the pair either way.
		if (vertical != target.__n73475cb40a568e8da8a045ce())
		{
			if (transposed)
			{
				axis.aruc(axis.arue() ? AlignmentMode.Right : AlignmentMode.Left);
			}
			else
			{
				axis.aruc(axis.arue() ? AlignmentMode.Left : AlignmentMode.Right);
			}
		}
		else
		{
			if (transposed)
			{
				axis.aruc(axis.arue() ? AlignmentMode.Top : AlignmentMode.Bottom);
			}
			else
			{
				axis.aruc(axis.arue() ? AlignmentMode.Bottom : AlignmentMode.Top);
			}
		}

		// Only when this value is zero is the alignment rotated one step: Bottom to Left, Top to
		// Right, Right to Top, Left to Bottom.
		if ((int)axis.__n6f4b6612125fb3a0daecd279() != 0)
		{
			return;
		}
		switch (axis.arub())
		{
		case AlignmentMode.Bottom:
			axis.aruc(AlignmentMode.Left);
			break;
		case AlignmentMode.Top:
			axis.aruc(AlignmentMode.Right);
			break;
		case AlignmentMode.Right:
			axis.aruc(AlignmentMode.Top);
			break;
		case AlignmentMode.Left:
			axis.aruc(AlignmentMode.Bottom);
			break;
		}
	}

	internal static void BuildLinks(PlotArea2 plotArea)
	{
		IList seriesList = plotArea.aleg().owa();
		CategoryList categories = plotArea.alee().ayig();
		for (int i = 0; i < seriesList.Count; i++)
		{
			Series2 series = (Series2)seriesList[i];
			// Each cell is built with the series index, so cells line up one-to-one with series
			// positions.
			Cell5 cell = new Cell5(plotArea, plotArea.__ne629fa6598d732768f7c726b(), i);
			cell.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
			cell.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
			cell.__n5feceb66ffc86f38d952786c(series);
			categories.__n5feceb66ffc86f38d952786c(cell);
		}
	}
}
