/*
 * Adjusts an axis tick step along a 1-2-5 ladder and sorts ChartKind values into groups for
 * AxisLayout. ComputeBoundedInterval walks a tick grid from the maximum, the minimum or zero to
 * find bounds that enclose the range, then counts the intervals between those bounds. With too
 * many intervals it moves step one rung up through ClampToUnitFraction. Otherwise it tries one
 * rung down through ReverseScaleFraction and keeps the smaller step only if the span fits in ten
 * of them. IsPairedChar decides the interval limit.
 */
using System;
using System.Globalization;

internal partial struct AxisLayout
{
	/// <summary>
	/// Moves |value| one rung up the 1-2-5 ladder and keeps its sign. The leading significant digit
	/// is read from the current-culture string: 1 or 5 doubles the value, any other digit
	/// multiplies it by 2.5. So 0.1 becomes 0.2, 0.2 becomes 0.5 and 0.5 becomes 1, while zero
	/// stays zero.
	/// </summary>
	private static void ClampToUnitFraction(ref double value)
	{
		char numberDecimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int leadingDigit = 1;
		// Above 1 the first character is the leading digit, and exactly 1 keeps the default digit
		// 1.
		if (value > 1)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		// Below 1, zeros and the decimal separator are skipped, so 0.05 yields digit 5.
		if (value < 1)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == numberDecimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		if (leadingDigit == 1 || leadingDigit == 5)
		{
			value = 2 * value;
		}
		else
		{
			value = value * 5 / 2;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// Moves one rung down instead: a leading 1 or 2 halves the value and any other digit
	/// multiplies it by 0.4, so 10 becomes 5, 5 becomes 2 and 2 becomes 1.
	/// </summary>
	private static void ReverseScaleFraction(ref double value)
	{
		char numberDecimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		bool positive = true;
		if (value < 0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		int leadingDigit = 1;
		if (value > 1)
		{
			string text = value.ToString();
			leadingDigit = int.Parse(text[0].ToString());
		}
		else if (value == 0)
		{
			value = 0;
			return;
		}
		if (value < 1)
		{
			string text = value.ToString();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '0' || text[i] == numberDecimalSeparator)
				{
					continue;
				}
				leadingDigit = int.Parse(text[i].ToString());
				break;
			}
		}
		if (leadingDigit == 1 || leadingDigit == 2)
		{
			value = value / 2;
		}
		else
		{
			value = value * 2 / 5;
		}
		if (!positive)
		{
			value = -value;
		}
	}

	/// <summary>
	/// True for the fourteen PercentStacked kinds.
	/// </summary>
	internal static bool IsSignChar(ChartKind animation)
	{
		return (animation == ChartKind.PercentStacked1 || animation == ChartKind.PercentStacked2 || animation == ChartKind.PercentStacked3 ||
			animation == ChartKind.PercentStacked4 || animation == ChartKind.PercentStacked5 || animation == ChartKind.PercentStacked6 ||
			animation == ChartKind.PercentStacked7 || animation == ChartKind.PercentStacked8 || animation == ChartKind.PercentStacked9 ||
			animation == ChartKind.PercentStacked10 || animation == ChartKind.PercentStacked11 || animation == ChartKind.PercentStacked12 ||
			animation == ChartKind.PercentStacked13 || animation == ChartKind.PercentStacked14);
	}

	/// <summary>
	/// Groups the Paired and Bracket kinds, so its set overlaps IsPairedChar.
	/// </summary>
	internal static bool IsBracketChar(ChartKind animation)
	{
		switch (animation)
		{
			case ChartKind.Paired1:
			case ChartKind.Paired2:
			case ChartKind.Bracket1:
			case ChartKind.Bracket2:
			case ChartKind.Bracket3:
			case ChartKind.Bracket4:
			case ChartKind.Bracket5:
				return true;
			default:
				return false;
		}
	}

	private static bool IsSymbolChar(ChartKind animation)
	{
		switch (animation)
		{
			case ChartKind.Stacked1:
			case ChartKind.Stacked2:
			case ChartKind.Stacked3:
			case ChartKind.Stacked4:
			case ChartKind.Stacked5:
			case ChartKind.Stacked6:
			case ChartKind.Stacked7:
			case ChartKind.Stacked8:
			case ChartKind.Stacked9:
			case ChartKind.Stacked10:
			case ChartKind.Stacked11:
			case ChartKind.Stacked12:
			case ChartKind.Stacked13:
			case ChartKind.Stacked14:
				return true;
			default:
				return false;
		}
	}

	private static bool IsPairedChar(ChartKind animation)
	{
		return (animation == ChartKind.Paired1 || animation == ChartKind.Paired2);
	}

	private static bool IsTerminatorChar(ChartKind animation)
	{
		return (animation == ChartKind.Terminator1 || animation == ChartKind.Terminator2 || animation == ChartKind.Terminator3);
	}

	private static bool IsOperatorChar(ChartKind animation)
	{
		return (animation == ChartKind.Stacked1 || animation == ChartKind.Stacked2);
	}

	/// <summary>
	/// Only step is written back, since lower and upper are locals used to count intervals. Mode 1
	/// walks down from maximum, mode 2 walks up from minimum and any other mode walks both ways
	/// from zero. Where the entry does not report an auto bound, its GetMinimum or GetMaximum
	/// replaces the walk.
	/// </summary>
	internal static void ComputeBoundedInterval(ChartAxis entry, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool firstFlag, bool secondFlag)
	{
		double lower = minimum;
		double upper = maximum;
		int digits = RenderDefaults.GetSignificantDigits(step);
		if (mode == 1) //step down from the maximum
		{
			double current = maximum;
			if (entry.IsAutoMinimum())
			{
				// The loop ends once current is at least a full step below minimum, leaving lower
				// as the last grid value at or below minimum. With maximum 10, minimum 3 and step
				// 2 it visits 10, 8, 6, 4, 2 and ends with lower 2.
				while (current >= minimum || minimum - current < step)
				{
					current = RenderDefaults.RoundToSignificant(current, digits);
					lower = current;
					current = RenderDefaults.SubtractRounded(current, step);
				}
				// Adds one more step of margin when dataMinimum lies within a step of lower and
				// covers more than the threshold fraction of the distance from maximum down to
				// lower. Maximum 10, lower 2, dataMinimum 2.2 and step 2 give 7.8/8 = 0.975, so
				// lower becomes 0.
				if (lower != 0 && !(RenderDefaults.SubtractRounded(dataMinimum, lower) > step)
					&& (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523)
				{
					lower = RenderDefaults.RoundToSignificant(lower - step, digits);
				}
			}
			else
			{
				lower = entry.GetMinimum();
			}
		}
		else if (mode == 2) //step up from the minimum
		{
			double current = minimum;
			if (entry.IsAutoMaximum())
			{
				// Mirrors the downward walk: upper ends as the first grid value at or above
				// maximum, so 0..9 with step 2 gives 10.
				while (current <= maximum || current < maximum + step)
				{
					current = RenderDefaults.RoundToSignificant(current, digits);
					upper = current;
					current = RenderDefaults.AddRounded(current, step);
				}
				if (upper != 0 && !(RenderDefaults.SubtractRounded(upper, dataMaximum) > step)
					&& (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523)
				{
					upper = RenderDefaults.RoundToSignificant(upper + step, digits);
				}
			}
			else
			{
				upper = entry.GetMaximum();
			}
		}
		else //step both ways from zero
		{
			// Starting at zero keeps zero on the grid whatever the minimum and maximum are.
			double current = 0;
			if (entry.IsAutoMinimum())
			{
				while (current >= minimum || minimum - current < step)
				{
					current = RenderDefaults.RoundToSignificant(current, digits);
					lower = current;
					current = RenderDefaults.SubtractRounded(current, step);
				}
				if (lower != 0 && !(RenderDefaults.SubtractRounded(dataMinimum, lower) > step)
					&& (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523)
				{
					lower = RenderDefaults.RoundToSignificant(lower - step, digits);
				}
			}
			else
			{
				lower = entry.GetMinimum();
			}

			current = 0;
			if (entry.IsAutoMaximum())
			{
				while (current <= maximum || current < maximum + step)
				{
					current = RenderDefaults.RoundToSignificant(current, digits);
					upper = current;
					current = RenderDefaults.AddRounded(current, step);
				}
				if (upper != 0 && !(RenderDefaults.SubtractRounded(upper, dataMaximum) > step)
					&& (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523)
				{
					upper = RenderDefaults.RoundToSignificant(upper + step, digits);
				}
			}
			else
			{
				upper = entry.GetMaximum();
			}
		}

		double originalStep = step;
		// The allowed count is 10 intervals for Paired kinds and 11 for all others.
		double count = (upper - lower) / step;
		int limit;
		if (IsPairedChar(entry.GetChart().GetKind()))
			limit = 10;
		else
			limit = 11;

		// With too many intervals, or exactly the limit while the chart's BaseValue equals lower,
		// step goes one rung up and the method ends.
		if (count > limit || (entry.GetChart().BaseValue == lower && count == limit))
		{
			ClampToUnitFraction(ref step);
			return;
		}

		// A finer step is kept only if the span fits in ten of them. Span 0..10 with step 2 keeps
		// 1, while span 0..50 with step 5 tries 2, finds 50 > 20 and restores 5.
		ReverseScaleFraction(ref step);
		if (upper - lower > 10 * step)
		{
			step = originalStep;
		}
	}
}
