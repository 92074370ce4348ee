/*
 * Works out value-axis bounds and tick steps. ComputeAxisTicks walks from a starting value in
 * step-sized moves to find a lower bound, an upper bound or both, then changes the step according
 * to how many ticks fit. ApplyChartTypeLayout handles value axes with more than two items: it
 * deals with a zero-to-zero range and percent-stacked charts, picks a mode from the auto flags and
 * the end items, and hands off to RefineAxisTicks. RefineAxisTicks compares label spacing with
 * character width and changes the step through LayoutTickLabels, recursing while labels stay
 * cramped. MeasureLabelWidth formats every item and returns the narrowest measured width.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Collections;

internal partial struct AxisLabelLayout
{
	/// <summary>
	/// indexOrder 1 finds only lower, 2 finds only upper, and any other value finds both starting
	/// from zero. step is passed by ref and may be changed on every path.
	/// </summary>
	internal static void ComputeAxisTicks(AxisScale2 scale, double minValue, double maxValue, ref double step, int indexOrder, double dataMax, double dataMin, bool isStartAuto, bool isEndAuto)
	{
		double lower = minValue;
		double upper = maxValue;
		int digits = MathHelper3.rcf(step);

		if (indexOrder == 1)
		{
			double current = maxValue;
			if (scale.__n670671cd97404156226e5079())
			{
				// Keeps stepping while current is at or above minValue or less than one step below
				// it, so lower ends as the last rounded value visited.
				while (current >= minValue || minValue - current < step)
				{
					current = Math.Round(current, digits);
					lower = current;
					current = MathHelper3.rcf(current, step);
				}

				if (!(MathHelper3.rcf(dataMin, lower) > step) || Math.Round(lower, 5) == 0d)
				{
					// Extends lower by one more step when dataMin lies too near it. Example:
					// maxValue 100, lower -20, dataMin -19.5 gives 119.5/120 ≈ 0.996, which is
					// above the threshold, so lower becomes -20 - step.
					if ((dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523 && Math.Round(lower, 5) != 0d)
					{
						lower = Math.Round(lower - step, digits);
					}
				}
			}
			else
			{
				lower = scale.__nf5ca38f748a1d6eaf726b8a4();
			}
		}
		else if (indexOrder == 2)
		{
			double current = minValue;
			if (scale.__n59e19706d51d39f66711c265())
			{
				while (current <= maxValue || current < maxValue + step)
				{
					current = Math.Round(current, digits);
					upper = current;
					current = MathHelper3.rcb(current, step);
				}

				if (!(MathHelper3.rcf(upper, dataMax) > step) || upper == 0d)
				{
					if ((dataMax - minValue) / (upper - minValue) > 0.9523809523809523 && upper != 0d)
					{
						upper = Math.Round(upper + step, digits);
					}
				}
			}
			else
			{
				upper = scale.__nb17ef6d19c7a5b1ee83b907c();
			}
		}
		else
		{
			// Both walks start from zero rather than from the passed bounds.
			double current = 0d;
			if (scale.__n670671cd97404156226e5079())
			{
				while (current >= minValue || minValue - current < step)
				{
					current = Math.Round(current, digits);
					lower = current;
					current = MathHelper3.rcf(current, step);
					// When the gap left to minValue differs from step by less than 1e-10, step is
					// set to that exact gap.
					if (Math.Abs(minValue - current - step) < Math.Pow(10d, -10d))
					{
						step = Math.Abs(minValue - current);
					}
				}

				if (!(MathHelper3.rcf(dataMin, lower) > step) || Math.Round(lower, 5) == 0d)
				{
					if ((dataMin - maxValue) / (lower - maxValue) > 0.9523809523809523 && Math.Round(lower, 5) != 0d)
					{
						lower = Math.Round(lower - step, digits);
					}
				}
			}
			else
			{
				lower = scale.__nf5ca38f748a1d6eaf726b8a4();
			}

			// Resets to zero so the upper walk does not continue from where the lower walk
			// stopped.
			current = 0d;
			if (scale.__n59e19706d51d39f66711c265())
			{
				while (current <= maxValue || current < maxValue + step)
				{
					current = Math.Round(current, digits);
					upper = current;
					current = MathHelper3.rcb(current, step);
				}

				if (!(MathHelper3.rcf(upper, dataMax) > step) || upper == 0d)
				{
					if ((dataMax - minValue) / (upper - minValue) > 0.9523809523809523 && upper != 0d)
					{
						upper = Math.Round(upper + step, digits);
					}
				}
			}
			else
			{
				upper = scale.__nb17ef6d19c7a5b1ee83b907c();
			}
		}

		double previousStep = step;
		double tickCount = (upper - lower) / step;
		// The limit is 11 ticks, or 10 for bubble charts whose ahxr value is Monday or Wednesday.
		int maxTickCount = 11;
		if (IsBubble(scale.ahxq().__n4a44dc15364204a80fe80e90()) && (scale.ahxr() == Weekday.Monday || scale.ahxr() == Weekday.Wednesday))
		{
			maxTickCount = 10;
		}

		// With too many ticks, only NormalizeMagnitudeUp runs and the downward adjustment below is
		// skipped.
		if (tickCount >= maxTickCount)
		{
			NormalizeMagnitudeUp(ref step);
			return;
		}

		NormalizeMagnitudeDown(ref step);
		// If the downward adjustment leaves more than ten steps across the range, the step from
		// before it is restored.
		if (upper - lower > 10d * step)
		{
			step = previousStep;
		}
	}

	internal static void ApplyChartTypeLayout(AxisScale2 scale, double startValue, double endValue, ChartType_Chart chartType, float length, bool recalculate, ChartSeries2 series, bool isStartAuto, bool isEndAuto, bool applyLimits)
	{
		ChartModel model = scale.ahxq();
		ArrayList items = scale.ahxb;
		// Category axes and lists of two items or fewer are left unchanged.
		if (scale.__n6f4b6612125fb3a0daecd279() == ChartKind.Category)
		{
			return;
		}

		if (items.Count <= 2)
		{
			return;
		}

		double start = startValue;
		double end = endValue;
		// For a zero-to-zero range the setter is called with 1 and then 0, start becomes 1, and
		// both bounds are treated as fixed from here on.
		if (startValue == endValue && startValue == 0d)
		{
			scale.__nef2d127de37b942baad06145(1d);
			startValue = 1d;
			start = 1d;
			scale.__nef2d127de37b942baad06145(0d);
			isStartAuto = false;
			isEndAuto = false;
		}

		if (!recalculate || !applyLimits)
		{
			return;
		}

		bool isPercentStacked = false;
		// The 2D percent-stacked types are read from chartType, while the 3D ones are read from
		// the model.
		if (chartType == ChartType_Chart.Bar100PercentStacked
			|| chartType == ChartType_Chart.Column100PercentStacked
			|| model.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Column3D100PercentStacked
			|| model.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Bar3D100PercentStacked)
		{
			isPercentStacked = true;
		}

		if (isPercentStacked)
		{
			if (startValue == 100d && isStartAuto)
			{
				scale.__nef2d127de37b942baad06145(100d);
			}

			if (endValue == -100d && isEndAuto)
			{
				scale.__nef2d127de37b942baad06145(-100d);
			}
		}

		// Both auto gives 3, or 2 if the last item is 0, or 1 if the first item is 0 (this wins
		// over the last-item check). Only the end auto keeps 1. Any other case gives 2.
		int mode = 1;
		double lastItem = (double)scale.ahxb[scale.ahxb.Count - 1];
		double firstItem = (double)scale.ahxb[0];
		if (isStartAuto && isEndAuto)
		{
			mode = 3;
			if (lastItem == 0d)
			{
				mode = 2;
			}

			if (firstItem == 0d)
			{
				mode = 1;
			}
		}
		else if (isStartAuto || !isEndAuto)
		{
			mode = 2;
		}

		double step = scale.__n8527a891e224136950ff32ca();
		RefineAxisTicks(ref step, scale, series, length, mode, lastItem, firstItem, start, end, isStartAuto, isEndAuto, isPercentStacked);
		// Guards the first and last indexing below against a list with fewer than two entries.
		if (items.Count < 2)
		{
			return;
		}

		scale.__nef2d127de37b942baad06145((double)items[0]);
		scale.__nef2d127de37b942baad06145((double)items[items.Count - 1]);
		scale.__nd4735e3a265e16eee03f5971(step);
		if (scale.__n624b60c58c9d8bfb6ff1886c())
		{
			// The value is set to a fifth of the current step.
			scale.__n7902699be42c8a8e46fbbb45(scale.__n8527a891e224136950ff32ca() / 5d);
		}
	}

	private static void RefineAxisTicks(ref double step, AxisScale2 scale, ChartSeries2 series, float length, int mode, double lastItem, double firstItem, double startValue, double endValue, bool isStartAuto, bool isEndAuto, bool isPercentStacked)
	{
		ChartModel model = scale.ahxq();
		ArrayList items = scale.ahxb;
		if (scale.__n6f4b6612125fb3a0daecd279() == ChartKind.Category)
		{
			return;
		}

		if (items.Count <= 2)
		{
			return;
		}

		int startDigits = MathHelper3.rcf(startValue);
		int endDigits = MathHelper3.rcf(endValue);
		int digits = startDigits > endDigits ? startDigits : endDigits;
		float charWidth = scale.ahxw().tcm();
		// Space per gap between items. Example: length 300 with 7 items gives 50.
		float spacing = length / (scale.ahxb.Count - 1);

		// Wide spacing (more than 9 character widths) on a radar chart, or with either bound
		// fixed, first tries a smaller step.
		if (spacing / charWidth > 9f && (IsRadarChart(model) || !isStartAuto || !isEndAuto))
		{
			NormalizeMagnitudeDown(ref step);
			// If the smaller step would leave more than eleven steps between the end items, it is
			// enlarged again and no relayout happens.
			if ((double)items[0] - (double)items[items.Count - 1] > 11d * step)
			{
				NormalizeMagnitudeUp(ref step);
				return;
			}

			LayoutTickLabels(scale, mode, step, lastItem, firstItem, items, startValue, endValue, isStartAuto, isEndAuto, isPercentStacked);
			return;
		}

		// Cramped labels are less than 3 character widths apart, or the item count is below 3 or
		// above 9 with fewer than 6 digits and spacing under that many widths. Recursion goes on
		// until neither test holds or an early return fires.
		if (spacing / charWidth < 3f || (Math.Abs(scale.ahxb.Count - 6) > 3 && digits < 6 && spacing / charWidth < digits))
		{
			NormalizeMagnitudeUp(ref step);
			LayoutTickLabels(scale, mode, step, lastItem, firstItem, items, startValue, endValue, isStartAuto, isEndAuto, isPercentStacked);
			RefineAxisTicks(ref step, scale, series, length, mode, lastItem, firstItem, startValue, endValue, isStartAuto, isEndAuto, isPercentStacked);
		}
	}

	private static float MeasureLabelWidth(AxisScale2 scale, ChartSeries2 series, float length)
	{
		ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
		TextStyle3 textStyle = scale.ahxw();
		DataPoint point = series.avkj().aeoa(0);
		string format = point != null ? point.__ne629fa6598d732768f7c726b() : null;
		bool isLinked = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
		bool useFormat = false;
		if (textStyle.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}

		// The starting value is about 2^31, and it is returned unchanged when there are no items.
		float minWidth = 2.1474836e+09f;
		for (int index = 0; index < scale.ahxb.Count; index++)
		{
			double value = (double)scale.ahxb[index];
			if (chartType == ChartType_Chart.Bar100PercentStacked || chartType == ChartType_Chart.Column100PercentStacked)
			{
				// 100%-stacked values are divided by 100 and use a replacement format.
				value /= 100d;
				format = TextLineFormatCollection.b("", 2);
			}

			string text = "";
			// Each value is multiplied by ten raised to the integer part of the scale's ahxl value
			// before it is formatted.
			value *= Math.Pow(10d, (int)scale.ahxl().__n6b86b273ff34fce19d6b804e());
			if (!useFormat)
			{
				text = ChartLabelLayout.pad(scale, (object)value);
			}
			else
			{
				text = TextLayoutHelper.FormatValue((object)value, format, isLinked);
			}

			Size maxSize = new Size(scale.ahxq().__n5feceb66ffc86f38d952786c(), scale.ahxq().__nc6f3ac57944a531490cd3990());
			Size size = TextMeasurer2.aemo(scale.ahxq().__n0b918943df0962bc7a1824c0(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), maxSize, TextAlignment.Center, TextAlignment.Center);
			// Keeps the smallest width, so the result is the narrowest label rather than the
			// widest.
			if (size.Width < minWidth)
			{
				minWidth = size.Width;
			}
		}

		return minWidth;
	}
}
