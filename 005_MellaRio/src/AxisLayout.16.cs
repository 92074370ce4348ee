/*
 * Computes the tick values for a numeric chart axis and writes the resulting top, bottom and step
 * back to the scale. LayoutAxisTicks picks a generation mode from which bounds are automatic and
 * whether the current ticks touch zero, then hands the step to AdjustTickValue. AdjustTickValue
 * compares the spacing between ticks with a height read from the scale's range, changes the step
 * through the step helpers and regenerates the ticks. GenerateTickValues clears and refills the
 * scale's own tick list in place, so callers see the new ticks through the same ArrayList, kept in
 * descending order. MeasureLabelWidth formats each tick label and returns the narrowest measured
 * width.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
	internal static void LayoutAxisTicks(AxisScale scale, double maximum, double minimum, TokenKind kind, float length, bool isVisible, DataSeries series, bool autoMaximum, bool autoMinimum, bool isAutomatic)
	{
		Worksheet3 worksheet = scale.arts();
		ArrayList values = scale.arsx;
		// Returns early, leaving the ticks untouched, for this alignment mode or when there are
		// two or fewer ticks.
		if (scale.__n6f4b6612125fb3a0daecd279() == AlignmentMode5.YYYY2007YearPercentage)
		{
			return;
		}
		if (values.Count <= 2)
		{
			return;
		}
		double upper = maximum;
		double lower = minimum;
		// An all-zero range becomes 0 to 1, and both bounds are then treated as fixed so the later
		// steps keep that range.
		if (maximum == minimum && maximum == 0.0)
		{
			scale.artt(1.0);
			maximum = 1.0;
			upper = 1.0;
			scale.__nef2d127de37b942baad06145(0.0);
			autoMaximum = false;
			autoMinimum = false;
		}
		// The zero-range fix above still applies to hidden or non-automatic axes; only tick
		// regeneration is skipped for them.
		if (!isVisible || !isAutomatic)
		{
			return;
		}
		bool special = false;
		// Stacked-percent chart kinds get a fixed 100 or -100 bound when the data reaches it
		// exactly and that bound is automatic.
		if (kind == TokenKind.StackedPercent || kind == TokenKind.StackedPercentBar || worksheet.__n6b51d431df5d7f141cbececc() == TokenKind.StackedPercentArea || worksheet.__n6b51d431df5d7f141cbececc() == TokenKind.StackedPercentLine)
		{
			special = true;
		}
		if (special)
		{
			if (maximum == 100.0 && autoMaximum)
			{
				scale.artt(100.0);
			}
			if (minimum == -100.0 && autoMinimum)
			{
				scale.__nef2d127de37b942baad06145(-100.0);
			}
		}
		int mode;
		// The list is descending, so the last entry is the bottom tick and the first is the top
		// tick.
		double bottom = (double)scale.arsx[scale.arsx.Count - 1];
		double top = (double)scale.arsx[0];
		// Mode 1 counts down from top, mode 2 counts up from bottom, mode 3 grows both ways from
		// zero. With both bounds automatic, a zero top wins over a zero bottom because it is
		// checked last.
		if (autoMaximum && autoMinimum)
		{
			mode = 3;
			if (bottom == 0.0)
			{
				mode = 2;
			}
			if (top == 0.0)
			{
				mode = 1;
			}
		}
		else if (!autoMaximum && autoMinimum)
		{
			mode = 1;
		}
		else
		{
			mode = 2;
		}
		double step = scale.__n8527a891e224136950ff32ca();
		AdjustTickValue(ref step, scale, series, length, mode, bottom, top, upper, lower, autoMaximum, autoMinimum, special);
		if (values.Count < 2)
		{
			return;
		}
		// Regeneration can leave fewer than two ticks, in which case the scale keeps its earlier
		// bounds and step.
		scale.artt((double)values[0]);
		scale.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
		scale.artn(step);
		// The minor step is one fifth of the value read back through the getter that supplied the
		// starting step.
		if (scale.__n624b60c58c9d8bfb6ff1886c())
		{
			scale.__ne7f6c011776e8db7cd330b54(scale.__n8527a891e224136950ff32ca() / 5.0);
		}
	}

	/// <summary>
	/// Spacing over height above 9 means the ticks are sparse, and below 3 means they are crowded.
	/// For example, a length of 300 with 11 ticks gives a spacing of 30, and a height of 12 gives
	/// 2.5, so the step is normalized and the ticks regenerated.
	/// </summary>
	private static void AdjustTickValue(ref double step, AxisScale scale, DataSeries series, float length, int mode, double bottom, double top, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool special)
	{
		Worksheet3 worksheet = scale.arts();
		ArrayList values = scale.arsx;
		if (scale.__n6f4b6612125fb3a0daecd279() == AlignmentMode5.YYYY2007YearPercentage)
		{
			return;
		}
		if (values.Count <= 2)
		{
			return;
		}
		float height = scale.artx().abjd();
		// Recomputed on each call, because GenerateTickValues changes the tick count that this
		// division uses.
		float spacing = length / (scale.arsx.Count - 1);
		if (spacing / height > 9f && (IsNumberToken(worksheet) || !autoMaximum || !autoMinimum))
		{
			ShrinkToNiceStep(ref step);
			// When the current ticks already span more than 11 of the new steps, only the step
			// changes and the ticks are not regenerated.
			if ((double)values[0] - (double)values[values.Count - 1] > 11.0 * step)
			{
				NormalizeToNiceStep(ref step);
				return;
			}
			GenerateTickValues(scale, mode, step, bottom, top, values, maximum, minimum, autoMaximum, autoMinimum, special);
			return;
		}
		if (spacing / height < 3f)
		{
			NormalizeToNiceStep(ref step);
			GenerateTickValues(scale, mode, step, bottom, top, values, maximum, minimum, autoMaximum, autoMinimum, special);
			// Recurses with the new tick count until the ratio reaches 3 or one of the early
			// returns at the top applies.
			AdjustTickValue(ref step, scale, series, length, mode, bottom, top, maximum, minimum, autoMaximum, autoMinimum, special);
		}
	}

	private static float MeasureLabelWidth(AxisScale scale, DataSeries series, float length)
	{
		TokenKind kind = series.__n4a44dc15364204a80fe80e90();
		Worksheet3 worksheet = scale.arts();
		CellRange5 range = scale.artx();
		DataPoint point = series.agwb().hik(0);
		string pattern = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool flag = point != null && point.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		if (range.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}
		// Starts near int.MaxValue, which is also what returns when there are no ticks.
		float result = 2.14748365E+09f;
		int index = 0;
		while (index < scale.arsx.Count)
		{
			double value = (double)scale.arsx[index];
			// Stacked-percent values are scaled to fractions and formatted with a fixed pattern in
			// place of the data point's own pattern.
			if (kind == TokenKind.StackedPercent || kind == TokenKind.StackedPercentBar)
			{
				value /= 100.0;
				pattern = RecordTableEnumerator.b("", 10);
			}
			string text = string.Empty;
			// Each value is multiplied by ten to the whole-number power read from artm before it
			// is formatted.
			value *= Math.Pow(10.0, (double)(int)scale.artm().__n6b86b273ff34fce19d6b804e());
			if (useFormat)
			{
				text = FormatHelper.yax(worksheet.__n3d914f9348c9cc0ff8a79716(), value, pattern, flag);
			}
			else
			{
				text = ChartRenderer.ums(scale, value);
			}
			Size bounds = new Size(scale.arts().__nd4735e3a265e16eee03f5971(), scale.arts().__n4e07408562bedb8b60ce05c1());
			Size size = TextMeasurer2.agss(scale.arts().__n5feceb66ffc86f38d952786c(), text, range.__nef2d127de37b942baad06145(), range.__n5feceb66ffc86f38d952786c(), bounds, TextAlignment.Near, TextAlignment.Near);
			if (size.Width < result)
			{
				result = size.Width;
			}
			index++;
		}
		return result;
	}

	private static void GenerateTickValues(AxisScale scale, int mode, double step, double bottom, double top, ArrayList values, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool special)
	{
		Worksheet3 worksheet = scale.arts();
		// This list is the scale's own tick list, so clearing it discards the old ticks for every
		// caller.
		values.Clear();
		if (mode == 1)
		{
			double value = top;
			int digits = DrawingHelper.GetDisplayDigitCount(step);
			// Continues until the value is a full step below bottom, so one tick lands at or below
			// it. With top 10, bottom 1 and step 2 the loop adds 10, 8, 6, 4, 2, 0.
			while (value >= bottom || bottom - value < step)
			{
				value = DrawingHelper.RoundToSignificantDigits(value, digits);
				// With a fixed minimum, any tick below that minimum is replaced by the minimum
				// itself.
				if (!autoMinimum && value < scale.__nf5ca38f748a1d6eaf726b8a4())
				{
					values.Add(scale.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}
			// The ratio compares how far the data minimum reaches from top with the span to the
			// last tick. With top 100, last tick 10, minimum 12 and step 10, the ratio is 88/90 ≈
			// 0.978, above the 20/21 threshold, so a tick at 0 is added. A last tick more than a
			// step past the data is removed instead when that ratio is 20/21 or less.
			if (autoMinimum)
			{
				double lastValue = int.MaxValue;
				if (values.Count > 0)
				{
					lastValue = (double)values[values.Count - 1];
				}
				if (minimum - lastValue > step && lastValue != 0.0)
				{
					lastValue += step;
					if ((minimum - top) / (lastValue - top) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((minimum - top) / (lastValue - top) > 0.9523809523809523 && lastValue != 0.0)
				{
					value = DrawingHelper.RoundToSignificantDigits(lastValue - step, digits);
					values.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = bottom;
			int digits = DrawingHelper.GetDisplayDigitCount(step);
			// Mirrors mode 1 upward, clamping to a fixed maximum, and is reversed at the end to
			// keep the order descending.
			while (value <= top || value < top + step)
			{
				value = DrawingHelper.RoundToSignificantDigits(value, digits);
				if (!autoMaximum && value > scale.__nb17ef6d19c7a5b1ee83b907c())
				{
					values.Add(scale.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}
			if (autoMaximum)
			{
				double lastValue = int.MinValue;
				if (values.Count > 0)
				{
					lastValue = (double)values[values.Count - 1];
				}
				if (lastValue - maximum > step && lastValue != 0.0)
				{
					lastValue -= step;
					if ((maximum - bottom) / (lastValue - bottom) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((maximum - bottom) / (lastValue - bottom) > 0.9523809523809523 && lastValue != 0.0)
				{
					value = DrawingHelper.RoundToSignificantDigits(lastValue + step, digits);
					values.Add(value);
				}
			}
			values.Reverse();
		}
		else
		{
			// Only chosen when both bounds are automatic, so no clamping is needed, and zero is
			// always a tick.
			double value = 0.0;
			int digits = DrawingHelper.GetDisplayDigitCount(step);
			while (value <= top || value - top < step)
			{
				value = DrawingHelper.RoundToSignificantDigits(value, digits);
				values.Add(value);
				value += step;
			}
			if (autoMaximum)
			{
				double lastValue = int.MinValue;
				if (values.Count > 0)
				{
					lastValue = (double)values[values.Count - 1];
				}
				if (lastValue - maximum > step)
				{
					lastValue -= step;
					if ((maximum - minimum) / (lastValue - minimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((maximum - minimum) / (lastValue - minimum) > 0.9523809523809523)
				{
					value = DrawingHelper.RoundToSignificantDigits(lastValue + step, digits);
					values.Add(value);
				}
			}
			values.Reverse();
			// Negative ticks start one step below zero so zero is not added twice.
			value = 0.0 - step;
			while (value >= bottom || bottom - value < step)
			{
				value = DrawingHelper.RoundToSignificantDigits(value, digits);
				values.Add(value);
				value -= step;
			}
			if (autoMinimum)
			{
				double lastValue = int.MaxValue;
				if (values.Count > 0)
				{
					lastValue = (double)values[values.Count - 1];
				}
				if (minimum - lastValue > step)
				{
					lastValue += step;
					if ((minimum - maximum) / (lastValue - maximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((minimum - maximum) / (lastValue - maximum) > 0.9523809523809523)
				{
					value = DrawingHelper.RoundToSignificantDigits(lastValue - step, digits);
					values.Add(value);
				}
			}
		}
		if (values.Count < 2)
		{
			return;
		}
		// For percent or number charts, a non-zero end tick a full step past the data is dropped
		// when that bound is automatic, but only while more than three ticks remain.
		if (special || IsNumberToken(worksheet))
		{
			if ((double)values[0] >= maximum + step && (double)values[0] != 0.0 && autoMaximum && values.Count > 3)
			{
				values.RemoveAt(0);
			}
			if ((double)values[values.Count - 1] <= minimum - step && (double)values[values.Count - 1] != 0.0 && autoMinimum && values.Count > 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
	}
}
