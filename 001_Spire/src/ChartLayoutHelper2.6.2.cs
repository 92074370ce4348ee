/*
 * Places axis crossings and reserves room for axis labels in a chart layout. ComputeBarPosition
 * maps an axis's crossing value onto a pixel span, handling date, category and numeric axes, and
 * stores the clamped value back on the axis through __n6b86b273ff34fce19d6b804e. ApplyAxisStyle
 * sets the axis's ahxi code (0 to 3) from its orientation and from the crossing axis.
 * ApplyLabelLayout reads that code to take label sizes out of plotArea or out of the model's aggt,
 * aggu, aggv and aggw fields. ClampToPlotArea then keeps those fields inside the model's limits
 * and trims the bounds to match.
 */
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
	internal static float ComputeBarPosition(AxisScale axis, int start, int length, bool invert, ChartBuilder builder)
	{
		// With no builder entries there is nothing to place, so the position falls back to 0.
		if (builder.Count == 0)
		{
			return 0f;
		}
		// invert flips the axis's own direction flag, and that flag decides which end of the span
		// the value is measured from.
		bool reversed;
		if (invert)
		{
			reversed = !axis.__n2c624232cdd221771294dfbb();
		}
		else
		{
			reversed = axis.__n2c624232cdd221771294dfbb();
		}
		ChartModel2 model = axis.ahxw();
		if (axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
		{
			SeriesRange range = axis.__n4523540f1504cd17100c4835();
			int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
			int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
			int span;
			if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
			{
				maxValue = AxisLabelLayout.pag(range, range, 1, maxValue, model.__n9f14025af0065b30e47e23eb());
				span = AxisLabelLayout.paf(range, maxValue, minValue, axis.ahxw().__n9f14025af0065b30e47e23eb());
			}
			else
			{
				span = AxisLabelLayout.paf(range, maxValue, minValue, axis.ahxw().__n9f14025af0065b30e47e23eb());
				// In this branch a zero span becomes 1, so the divisions on the return lines
				// cannot divide by zero.
				if (span == 0)
				{
					span = 1;
				}
			}
			int dateValue = AxisLabelLayout.pag(range, (int)axis.__n4b227777d4dd1fc61c6f884f(), model.__n9f14025af0065b30e47e23eb());
			// A Maximum scale mode forces the crossing to the top of the range before clamping, so
			// the stored value always lies between minValue and maxValue.
			if (axis.__nef2d127de37b942baad06145() == ScaleMode.Maximum)
			{
				dateValue = maxValue;
			}
			if (dateValue > maxValue)
			{
				dateValue = maxValue;
			}
			else if (dateValue < minValue)
			{
				dateValue = minValue;
			}
			axis.__n6b86b273ff34fce19d6b804e((double)dateValue);
			if (!reversed)
			{
				return start + (float)AxisLabelLayout.paf(range, dateValue, minValue, axis.ahxw().__n9f14025af0065b30e47e23eb()) / (float)span * length;
			}
			return start + length - (float)AxisLabelLayout.paf(range, dateValue, minValue, axis.ahxw().__n9f14025af0065b30e47e23eb()) / (float)span * length;
		}
		// A category axis is measured in slots from 1 to count; the extra slot is added when
		// either flag is set.
		int count = MaxItemWidth(builder.avmd());
		if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			count++;
		}
		int first = 1;
		// A count of 1 or less is raised to 2 so that count - first is never zero in the division
		// below.
		if (count <= first)
		{
			count = 2;
		}
		double value = axis.__n4b227777d4dd1fc61c6f884f();
		if (axis.__nef2d127de37b942baad06145() == ScaleMode.Maximum)
		{
			value = count;
		}
		if (value > count)
		{
			value = count;
		}
		else if (value < first)
		{
			value = first;
		}
		if (!builder.avlw(0).avlj())
		{
			axis.__n6b86b273ff34fce19d6b804e(value);
			if (!reversed)
			{
				// Example: count 5, value 3, start 10, length 200 gives 10 + (3-1)/(5-1)*200 =
				// 110; the reversed form gives 10 + (5-3)/4*200 = 110 as well, since 3 is the
				// midpoint.
				return (float)(start + (value - first) / (count - first) * length);
			}
			return (float)(start + (count - value) / (count - first) * length);
		}
		// When __ne7f6c011776e8db7cd330b54 is true, value, maximum and minimum all pass through
		// ahxv, so interpolation works in that transformed scale.
		value = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxv(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
		double maximum = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxv(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxv(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
		if (axis.__nef2d127de37b942baad06145() == ScaleMode.Maximum)
		{
			value = maximum;
		}
		if (value > maximum)
		{
			value = maximum;
		}
		else if (value < minimum)
		{
			value = minimum;
		}
		// The value is stored back after passing through ahxr, while the returned position uses
		// the transformed value.
		axis.__n6b86b273ff34fce19d6b804e(axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxr(value) : value);
		if (!reversed)
		{
			// Example: minimum 0, maximum 100, value 25, start 10, length 200 gives 60; reversed
			// gives 10 + 75/100*200 = 160.
			return (float)(start + (value - minimum) / (maximum - minimum) * length);
		}
		return (float)(start + (maximum - value) / (maximum - minimum) * length);
	}

	private static void ApplyAxisStyle(AxisScale axis, AxisScale crossAxis, ChartBuilder builder, ChartModel2 model)
	{
		ChartType_Chart chartType = builder.avlw(0).__n7902699be42c8a8e46fbbb45();
		Orientation orientation = axis.__n6f4b6612125fb3a0daecd279();
		// High and Low choose code 2 or 1 and swap them when the crossing axis's direction flag is
		// set. None gives 0, and unknown values leave ahxi unchanged. NextTo falls through to the
		// crossing logic below.
		switch (orientation)
		{
		case Orientation.High:
			axis.ahxi = 2;
			if (crossAxis.__n2c624232cdd221771294dfbb())
			{
				axis.ahxi = 1;
			}
			return;
		case Orientation.Low:
			axis.ahxi = 1;
			if (crossAxis.__n2c624232cdd221771294dfbb())
			{
				axis.ahxi = 2;
			}
			return;
		case Orientation.NextTo:
			break;
		case Orientation.None:
			axis.ahxi = 0;
			return;
		default:
			return;
		}
		axis.ahxi = 3;
		if (crossAxis.__nef2d127de37b942baad06145() == ScaleMode.Maximum)
		{
			if (crossAxis.__n2c624232cdd221771294dfbb())
			{
				axis.ahxi = 1;
			}
			else
			{
				axis.ahxi = 2;
			}
		}
		else if (crossAxis.__nef2d127de37b942baad06145() == ScaleMode.AutoZero)
		{
			if (crossAxis.ahxx() == AxisKind.Left || crossAxis.ahxx() == AxisKind.Top)
			{
				crossAxis.__n6b86b273ff34fce19d6b804e(0d);
			}
			else if (crossAxis.ahxx() == AxisKind.Bottom || crossAxis.ahxx() == AxisKind.Right)
			{
				if (chartType == ChartType_Chart.Scatter || chartType == ChartType_Chart.Bubble)
				{
					crossAxis.__n6b86b273ff34fce19d6b804e(0d);
				}
				else
				{
					crossAxis.__n6b86b273ff34fce19d6b804e(crossAxis.__nf5ca38f748a1d6eaf726b8a4());
				}
			}
		}
		// Only a Custom scale mode can still change the code after this point.
		if (crossAxis.__nef2d127de37b942baad06145() != ScaleMode.Custom)
		{
			return;
		}
		// Date axes, Scatter and Bubble charts are handled by comparing the crossing value with
		// the numeric minimum; other Bottom/Right axes use the category slot count.
		bool isCategoryAxis = crossAxis.__n4e07408562bedb8b60ce05c1() != AxisPosition.Date
			&& (crossAxis.ahxx() == AxisKind.Bottom || crossAxis.ahxx() == AxisKind.Right)
			&& chartType != ChartType_Chart.Bubble
			&& chartType != ChartType_Chart.Scatter;
		if (!isCategoryAxis)
		{
			double minimum = crossAxis.__nf5ca38f748a1d6eaf726b8a4();
			if (crossAxis.__n4b227777d4dd1fc61c6f884f() <= minimum)
			{
				if (crossAxis.__n2c624232cdd221771294dfbb())
				{
					axis.ahxi = 2;
				}
				else
				{
					axis.ahxi = 1;
				}
			}
			return;
		}
		// The same slot count and clamping as in ComputeBarPosition, so both methods agree on
		// where the first and last slots are.
		int count = MaxItemWidth(builder.avmd());
		if (crossAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			count++;
		}
		int first = 1;
		if (count <= first)
		{
			count = 2;
		}
		double crossValue = crossAxis.__n4b227777d4dd1fc61c6f884f();
		if (crossAxis.__nef2d127de37b942baad06145() == ScaleMode.Maximum)
		{
			crossValue = count;
		}
		if (crossValue > count)
		{
			crossValue = count;
		}
		else if (crossValue < first)
		{
			crossValue = first;
		}
		if (crossAxis.__n2c624232cdd221771294dfbb())
		{
			// Code 2 is set only when the crossing sits on the first slot of a reversed axis, and
			// code 1 only when it sits on the last slot of a normal one.
			if (crossValue == first)
			{
				axis.ahxi = 2;
			}
		}
		else if (crossValue == count)
		{
			axis.ahxi = 1;
		}
	}

	private static void ApplyLabelLayout(ChartModel2 model, RenderContext2 context, AxisScale axis, Size firstSize, Size secondSize, ref Rectangle plotArea, bool isHorizontal)
	{
		if (isHorizontal)
		{
			switch (axis.ahxi)
			{
			case 1:
				// When this condition holds, the label heights go into the model's aggu/aggw
				// fields instead of shrinking plotArea.
				if (!model.aghf().__n4fc82b26aecb47d2868c4efb() && (model.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || model.__n6f4b6612125fb3a0daecd279()))
				{
					model.aggw += firstSize.Height;
					model.aggw += secondSize.Height;
				}
				else
				{
					plotArea.Height -= firstSize.Height;
					plotArea.Height -= secondSize.Height;
				}
				return;
			case 2:
				if (!model.aghf().__n4fc82b26aecb47d2868c4efb() && (model.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || model.__n6f4b6612125fb3a0daecd279()))
				{
					model.aggu -= firstSize.Height;
					model.aggw += firstSize.Height;
					model.aggu -= secondSize.Height;
					model.aggw += secondSize.Height;
				}
				else
				{
					plotArea.Y += firstSize.Height;
					plotArea.Height -= firstSize.Height;
					plotArea.Y += secondSize.Height;
					plotArea.Height -= secondSize.Height;
				}
				return;
			case 3:
				if (model.aghf().__n4fc82b26aecb47d2868c4efb() && model.__n624b60c58c9d8bfb6ff1886c())
				{
					// Code 3 only trims a fixed 5 units, and only when both model flags are set.
					plotArea.Height -= 5;
				}
				return;
			default:
				return;
			}
		}
		switch (axis.ahxi)
		{
		case 1:
			if (!model.aghf().__n4fc82b26aecb47d2868c4efb() && (model.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || model.__n6f4b6612125fb3a0daecd279()))
			{
				if (model.__n624b60c58c9d8bfb6ff1886c())
				{
					// Only the part of the label widths beyond the available width is taken.
					// Example: widths 30 and 20 against 40 available move the edge by 10.
					Size available = model.aghb().bavi();
					if (firstSize.Width + secondSize.Width > available.Width)
					{
						model.aggt -= firstSize.Width + secondSize.Width - available.Width;
						model.aggv += firstSize.Width + secondSize.Width - available.Width;
					}
				}
				else
				{
					model.aggt -= firstSize.Width;
					model.aggv += firstSize.Width;
					model.aggt -= secondSize.Width;
					model.aggv += secondSize.Width;
				}
			}
			else if (model.__n624b60c58c9d8bfb6ff1886c())
			{
				Size available = model.aghb().bavi();
				if (firstSize.Width + secondSize.Width > available.Width)
				{
					plotArea.X += firstSize.Width + secondSize.Width - available.Width;
					plotArea.Width -= firstSize.Width + secondSize.Width - available.Width;
				}
			}
			else
			{
				plotArea.X += firstSize.Width;
				plotArea.Width -= firstSize.Width;
				plotArea.X += secondSize.Width;
				plotArea.Width -= secondSize.Width;
			}
			return;
		case 2:
			if (!model.aghf().__n4fc82b26aecb47d2868c4efb() && (model.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || model.__n6f4b6612125fb3a0daecd279()))
			{
				model.aggv += firstSize.Width;
				model.aggv += secondSize.Width;
			}
			else
			{
				plotArea.Width -= firstSize.Width;
				plotArea.Width -= secondSize.Width;
			}
			return;
		default:
			return;
		}
	}

	private static void ClampToPlotArea(ChartModel2 model, ref Rectangle bounds)
	{
		// The gaps between bounds and the model's edges are captured before any field is clamped,
		// so bounds keep the same distances after clamping.
		int left = bounds.X - model.aggt;
		int right = model.aggt + model.aggv - bounds.Right;
		int top = bounds.Y - model.aggu;
		int bottom = model.aggu + model.aggw - bounds.Bottom;
		if (model.aggt < 0)
		{
			model.aggt = 0;
			// After aggt is reset to 0, the left gap becomes bounds.X, keeping bounds at their old
			// offset from the left edge.
			bounds.X = left;
		}
		if (model.aggv > model.__n5feceb66ffc86f38d952786c())
		{
			model.aggv = model.__n5feceb66ffc86f38d952786c();
		}
		// The right edge may not pass the model's width minus the original right gap. Bounds that
		// exceed it lose width, and their X is kept.
		int maxRight = model.__n5feceb66ffc86f38d952786c() - right;
		if (bounds.Right > maxRight)
		{
			bounds.Width = maxRight - bounds.X;
		}
		if (model.aggu < 0)
		{
			model.aggu = 0;
			int oldBottom = bounds.Bottom;
			bounds.Y = top;
			// Height is recomputed from the saved bottom, so moving Y does not shift the bottom
			// edge.
			bounds.Height = oldBottom - bounds.Y;
		}
		if (model.aggw > model.__nc6f3ac57944a531490cd3990())
		{
			model.aggw = model.__nc6f3ac57944a531490cd3990();
		}
		int maxBottom = model.__nc6f3ac57944a531490cd3990() - bottom;
		if (bounds.Bottom > maxBottom)
		{
			bounds.Height = maxBottom - bounds.Y;
		}
	}
}
