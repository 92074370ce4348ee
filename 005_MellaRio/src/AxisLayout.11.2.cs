/*
 * Builds the tick values for a chart value axis, measures the space its labels need, and derives a
 * rounded step and limit from a value's leading digits. LayoutAxisTicks fills a caller-supplied
 * list by stepping from a bound, or outward from zero, and swaps in an axis value wherever a flag
 * on the axis is false and a tick would pass that value. It then trims or extends the list ends.
 * MeasureAxisLabel formats each value in axis.ttd to find the longest label, measures it, and
 * multiplies by the gap count. NormalizeMagnitude handles sign and small magnitudes before
 * ParseScientificParts reads the digits.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct AxisLayout
{
	/// <summary>
	/// The list is cleared first, and in every mode it ends ordered from the highest tick to the
	/// lowest, so index 0 is the top and the last index is the bottom.
	/// </summary>
	private static void LayoutAxisTicks(sprᤲ axis, int scaleMode, double step, double lowerBound, double upperBound, ArrayList ticks, double upperValue, double lowerValue, bool trimTop, bool trimBottom, bool forceTrim)
	{
		LayoutContext context = axis.ttt();
		IsNumberStart(axis.ttt());
		Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		ticks.Clear();
		if (scaleMode == 1)
		{
			double value = upperBound;
			int digits = RenderDefaults.GetSignificantDigits(step);
			// The loop can run one step past lowerBound while the SubtractRounded difference is
			// below step. With upper 10, lower 3 and step 2, that gives 10, 8, 6, 4, 2, and it
			// stops at 0 because the difference of 3 is not below 2.
			while (value >= lowerBound || RenderDefaults.SubtractRounded(lowerBound, value) < step || (lowerBound == step && value > 0.0) || lowerBound == value)
			{
				value = RenderDefaults.RoundToSignificant(value, digits);
				if (!axis.__n31947bfb9e0da96472aaac41() && value < axis.__n9ba8e90e2376b82eff7294a5())
				{
					ticks.Add(axis.__n9ba8e90e2376b82eff7294a5());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (trimBottom)
			{
				// This sentinel is only used when no tick was produced.
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// If the bottom tick overshoots lowerValue by more than a step, the tick is
				// dropped when lowerValue's span from upperBound is at most 20/21 of the span one
				// step higher. Otherwise, a span ratio above 20/21 adds one more tick below.
				if (RenderDefaults.SubtractRounded(lowerValue, last) > step && last != 0.0)
				{
					last += step;
					if ((lowerValue - upperBound) / (last - upperBound) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((lowerValue - upperBound) / (last - upperBound) > 0.9523809523809523 && last != 0.0)
				{
					value = RenderDefaults.RoundToSignificant(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (scaleMode == 2)
		{
			double value = lowerBound;
			int digits = RenderDefaults.GetSignificantDigits(step);
			while (value <= upperBound || value < upperBound + step || (value == step && upperBound > 0.0) || value == upperBound)
			{
				value = RenderDefaults.RoundToSignificant(value, digits);
				if (!axis.__n844e20388dd97f9e974f1348() && value > axis.__n353581f5e56762bc03effb33())
				{
					ticks.Add(axis.__n353581f5e56762bc03effb33());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (trimTop)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (RenderDefaults.SubtractRounded(last, upperValue) > step && last != 0.0)
				{
					last -= step;
					if ((upperValue - lowerBound) / (last - lowerBound) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((upperValue - lowerBound) / (last - lowerBound) > 0.9523809523809523 && last != 0.0)
				{
					value = RenderDefaults.RoundToSignificant(last + step, digits);
					ticks.Add(value);
				}
			}
			// The ticks were built ascending, so they are reversed to match mode 1's top-down
			// order.
			ticks.Reverse();
		}
		else
		{
			// This third mode counts up from zero, reverses that run, and then appends the
			// negative ticks below it.
			double value = 0.0;
			int digits = RenderDefaults.GetSignificantDigits(step);
			while (value <= upperBound || RenderDefaults.SubtractRounded(value, upperBound) < step || (value == step && upperBound > 0.0) || value == upperBound)
			{
				value = RenderDefaults.RoundToSignificant(value, digits);
				if (!axis.__n844e20388dd97f9e974f1348() && value > axis.__n353581f5e56762bc03effb33())
				{
					ticks.Add(axis.__n353581f5e56762bc03effb33());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (trimTop)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// Unlike the other branches, this one uses plain subtraction and has no zero check
				// on the last tick.
				if (last - upperValue > step)
				{
					last -= step;
					if ((upperValue - lowerValue) / (last - lowerValue) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((upperValue - lowerValue) / (last - lowerValue) > 0.9523809523809523)
				{
					value = RenderDefaults.RoundToSignificant(last + step, digits);
					ticks.Add(value);
				}
			}
			ticks.Reverse();
			// Starting at minus one step stops zero from being added a second time.
			value = 0.0 - step;
			while (value >= lowerBound || RenderDefaults.SubtractRounded(lowerBound, value) < step || (lowerBound == step && value > 0.0) || lowerBound == value)
			{
				value = RenderDefaults.RoundToSignificant(value, digits);
				if (!axis.__n31947bfb9e0da96472aaac41() && value < axis.__n9ba8e90e2376b82eff7294a5())
				{
					ticks.Add(axis.__n9ba8e90e2376b82eff7294a5());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (trimBottom)
			{
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (lowerValue - last > step)
				{
					last += step;
					if ((lowerValue - upperValue) / (last - upperValue) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((lowerValue - upperValue) / (last - upperValue) > 0.9523809523809523)
				{
					value = RenderDefaults.RoundToSignificant(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		// Lists with fewer than two ticks are returned without end trimming.
		if (ticks.Count < 2)
		{
			return;
		}
		// The top tick is dropped only if it lies at least one step above upperValue and is
		// nonzero. At least three ticks must exist, so two always remain.
		if ((forceTrim || IsNumberStart(context)) && (double)ticks[0] >= upperValue + step && (double)ticks[0] != 0.0 && trimTop && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || IsNumberStart(context)) && (double)ticks[ticks.Count - 1] <= RenderDefaults.SubtractRounded(lowerValue, step) && (double)ticks[ticks.Count - 1] != 0.0 && trimBottom && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	internal static int MeasureAxisLabel(RenderContext renderContext, sprᤲ axis, bool horizontal, DataSeries series, Rectangle bounds)
	{
		// A hidden axis state needs no label space.
		if (axis.__n6235e2d6b703075f237d6e78() == VisibilityState.ᜃ)
		{
			return 0;
		}
		spr‿ valueKind = series.pac();
		LayoutContext context = axis.ttt();
		sprⱺ labelStyle = axis.ᜆ();
		DataPoint point = series.ᜏ().ᜁ(0);
		string format = point != null ? point.ᜆ() : "";
		bool linked = point != null && point.__n01485efd6a05ab365aec7ee8();
		bool useFormat = false;
		// Formatted text is used only when the style flag is set and the series has a first data
		// point.
		if (labelStyle.ᜆ() && point != null)
		{
			useFormat = true;
		}
		string longest = "";
		for (int i = 0; i < axis.ttd.Count; i++)
		{
			double value = (double)axis.ttd[i];
			// For these two value kinds, the value is divided by 100 and the point's format is
			// replaced.
			if (valueKind == spr‿.ᜈ || valueKind == spr‿.ᜐ)
			{
				value /= 100.0;
				format = RecordTableEnumerator.b("", 19);
			}
			// The value is scaled by ten raised to the axis setting, truncated to an integer
			// first.
			value *= Math.Pow(10.0, (int)axis.ᜄ().ᜉ());
			string text;
			if (useFormat)
			{
				text = ValueFormatter.ᜀ(context.__ne2b4ca2484e9486a5fed8934(), value, format, linked);
			}
			else
			{
				text = IndexMath.ᜀ(axis, value);
			}
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size size = new Size(bounds.Width, bounds.Height);
		Size textSize = TextMeasurer2.ᜁ(axis.ttt().ᝅ(), longest, labelStyle.ᜈ(), labelStyle.ᜉ(), size, sprἂ.ᜁ, sprἂ.ᜁ);
		// Labels are spaced across count minus one gaps. With a label 30 wide and five ticks, the
		// horizontal result is 120.
		int gaps = axis.ttd.Count - 1;
		float total;
		if (horizontal)
		{
			total = textSize.Width * gaps;
		}
		else
		{
			total = textSize.Height * gaps;
		}
		// Adding 0.5 before the cast rounds a non-negative total to the nearest integer.
		return (int)(total + 0.5);
	}

	private static void NormalizeMagnitude(double value, out double step, out double limit)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		step = 0.0;
		limit = 0.0;
		// A value of exactly 1.0 takes the small-value branch below.
		if (value > 1.0)
		{
			ParseScientificParts(value, out step, out limit);
		}
		else
		{
			if (value == 0.0)
			{
				return;
			}
			// Values up to 1 are scaled up by a power of ten so their leading digits can be read,
			// and the results are scaled back after parsing.
			int digits = RenderDefaults.GetSignificantDigits(value);
			double scaled = value * Math.Pow(10.0, digits);
			ParseScientificParts(scaled, out step, out limit);
			step /= Math.Pow(10.0, digits);
			limit /= Math.Pow(10.0, digits);
		}
		if (!positive)
		{
			step = 0.0 - step;
			limit = 0.0 - limit;
		}
	}

	private static void ParseScientificParts(double value, out double step, out double limit)
	{
		// The separator comes from the current culture, which is also what value.ToString() uses
		// below.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		step = 1.0;
		limit = 1.0;
		string text = value.ToString();
		string exponent = "";
		if (text.IndexOf(RecordTableEnumerator.b("", 17)) > 0)
		{
			string[] parts = text.Split('E');
			text = parts[0];
			exponent = RecordTableEnumerator.b("", 17) + parts[1];
		}
		// The first character is a digit because the value was made non-negative.
		int leading = int.Parse(text[0].ToString());
		int next = 0;
		if (text.Length > 1)
		{
			if (text[1] == separator)
			{
				// When the second character is the separator, the first fractional digit is read
				// instead.
				next = int.Parse(text[2].ToString());
			}
			else
			{
				next = int.Parse(text[1].ToString());
			}
		}
		// Rounds the two leading digits up. With 130, the next digit goes from 3 to 4 and the step
		// is 2, giving a limit of 140 and a step of 20. With 370, the leading digit rises to 4 and
		// the step is 5, giving a limit of 400 and a step of 50.
		if (leading == 1)
		{
			int half = next / 2;
			half++;
			next = half * 2;
			step = 2.0;
		}
		else if (leading >= 5)
		{
			leading++;
			step = 10.0;
			next = 0;
		}
		else if (next % 5 > 0)
		{
			leading++;
			next = 0;
			step = 5.0;
		}
		else
		{
			next = 5;
			step = 5.0;
		}
		// The scale comes from the count of integer digits, minus two for the two digits already
		// read.
		int length = text.Length;
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		if (exponent == "")
		{
			step *= Math.Pow(10.0, length - 2);
			limit = (leading * 10 + next) * Math.Pow(10.0, length - 2);
		}
		else
		{
			step *= Math.Pow(10.0, length - 2);
			limit = (leading * 10 + next) * Math.Pow(10.0, length - 2);
			// The exponent suffix is appended to the text and reparsed, so the final scale follows
			// the original exponent.
			step = Convert.ToDouble(step.ToString() + exponent);
			limit = Convert.ToDouble(limit.ToString() + exponent);
		}
	}
}
