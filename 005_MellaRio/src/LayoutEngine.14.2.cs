/*
 * Computes chart axis tick values and the space needed for value labels. BuildTickValues clears a
 * caller-supplied list and refills it with rounded ticks, stepping down from the maximum, up from
 * the minimum, or outward from zero in both directions. Ticks past a manually set series limit are
 * replaced by that limit, and one end tick may be added or dropped. MeasureLabelWidth formats
 * every series value, measures the longest label and multiplies that extent by the number of gaps
 * between values. NormalizeRange and ExtractNiceBounds turn a magnitude into a rounded pair of
 * bounds by reading the leading digits of its decimal text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Mode 1 fills from the maximum downward and mode 2 fills from the minimum upward and then
	/// reverses. Any other mode fills from zero outward. Every branch leaves the list ordered from
	/// highest to lowest.
	/// </summary>
	private static void BuildTickValues(DataSeries series, int mode, double step, double minimum, double maximum, ArrayList values, double dataMin, double dataMax, bool adjustLow, bool adjustHigh, bool trimEnds)
	{
		LayoutContext context = series.GetContext();
		IsValueToken(series.GetContext());
		values.Clear();

		if (mode == 1)
		{
			double value = maximum;
			int digits = RoundingHelper.GetDecimalPlaces(step);
			// The loop also runs while the value is less than one step below the minimum, so one
			// tick at or past the minimum is kept. For example, with maximum 10, minimum 0 and
			// step 3 it yields 10, 7, 4, 1 and then -2.
			while (value >= minimum || RoundingHelper.Subtract(minimum, value) < step || (minimum == step && value > 0d) || minimum == value)
			{
				value = RoundingHelper.Round(value, digits);
				// When the minimum is set by hand, a tick below it is replaced by that minimum, so
				// the list can end with that value repeated.
				if (series.IsMinimumAuto() || !(value < series.GetMinimum()))
				{
					values.Add(value);
				}
				else
				{
					values.Add(series.GetMinimum());
				}
				value -= step;
			}

			if (adjustHigh)
			{
				// On an empty list the sentinel int.MaxValue stands in for the last tick.
				double last = int.MaxValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				// If the last tick is more than a step from dataMax and is not zero, the code
				// looks one step back and drops the last tick when the ratio is at or under the
				// fixed threshold. Otherwise, if the ratio is over the threshold, one more tick a
				// step lower is appended.
				if (RoundingHelper.Subtract(dataMax, last) > step && last != 0d)
				{
					last += step;
					// If last equals maximum, this double division gives infinity or NaN instead
					// of throwing.
					if ((dataMax - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMax - maximum) / (last - maximum) > 0.9523809523809523 && last != 0d)
				{
					value = RoundingHelper.Round(last - step, digits);
					values.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = RoundingHelper.GetDecimalPlaces(step);
			while (value <= maximum || value < maximum + step || (value == step && maximum > 0d) || value == maximum)
			{
				value = RoundingHelper.Round(value, digits);
				if (series.IsMaximumAuto() || !(value > series.GetMaximum()))
				{
					values.Add(value);
				}
				else
				{
					values.Add(series.GetMaximum());
				}
				value += step;
			}

			if (adjustLow)
			{
				double last = int.MinValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				if (RoundingHelper.Subtract(last, dataMin) > step && last != 0d)
				{
					last -= step;
					if ((dataMin - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMin - minimum) / (last - minimum) > 0.9523809523809523 && last != 0d)
				{
					value = RoundingHelper.Round(last + step, digits);
					values.Add(value);
				}
			}

			// Reversing puts the largest tick first, matching the order that mode 1 produces.
			values.Reverse();
		}
		else
		{
			// Non-negative ticks are built upward from zero and reversed so the largest comes
			// first. Negative ticks are then appended, so the finished list falls through zero.
			double value = 0d;
			int digits = RoundingHelper.GetDecimalPlaces(step);
			while (value <= maximum || RoundingHelper.Subtract(value, maximum) < step || (value == step && maximum > 0d) || value == maximum)
			{
				value = RoundingHelper.Round(value, digits);
				if (series.IsMaximumAuto() || !(value > series.GetMaximum()))
				{
					values.Add(value);
				}
				else
				{
					values.Add(series.GetMaximum());
				}
				value += step;
			}

			if (adjustLow)
			{
				double highest = int.MinValue;
				if (values.Count > 0)
				{
					highest = (double)values[values.Count - 1];
				}

				if (highest - dataMin > step)
				{
					highest -= step;
					if ((dataMin - dataMax) / (highest - dataMax) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMin - dataMax) / (highest - dataMax) > 0.9523809523809523)
				{
					value = RoundingHelper.Round(highest + step, digits);
					values.Add(value);
				}
			}

			values.Reverse();
			// Starting at minus one step keeps zero from being added twice.
			value = 0d - step;
			while (value >= minimum || RoundingHelper.Subtract(minimum, value) < step || (minimum == step && value > 0d) || minimum == value)
			{
				value = RoundingHelper.Round(value, digits);
				if (series.IsMinimumAuto() || !(value < series.GetMinimum()))
				{
					values.Add(value);
				}
				else
				{
					values.Add(series.GetMinimum());
				}
				value -= step;
			}

			if (adjustHigh)
			{
				double lowest = int.MaxValue;
				if (values.Count > 0)
				{
					lowest = (double)values[values.Count - 1];
				}

				if (dataMax - lowest > step)
				{
					lowest += step;
					if ((dataMax - dataMin) / (lowest - dataMin) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMax - dataMin) / (lowest - dataMin) > 0.9523809523809523)
				{
					value = RoundingHelper.Round(lowest - step, digits);
					values.Add(value);
				}
			}
		}

		// With fewer than two ticks the end trimming below is skipped.
		if (values.Count < 2)
		{
			return;
		}

		// The first tick is removed only when it lies a full step or more above dataMin, is not
		// zero, adjustLow is set and at least three ticks exist. This leaves at least two ticks.
		if (trimEnds || IsValueToken(context))
		{
			if ((double)values[0] >= dataMin + step && (double)values[0] != 0d && adjustLow && values.Count >= 3)
			{
				values.RemoveAt(0);
			}
		}

		if (trimEnds || IsValueToken(context))
		{
			// The same rule applies to the last tick against dataMax, gated by adjustHigh.
			if ((double)values[values.Count - 1] <= RoundingHelper.Subtract(dataMax, step) && (double)values[values.Count - 1] != 0d && adjustHigh && values.Count >= 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
	}

	/// <summary>
	/// Returns zero when the anchor mode is None. The number format and source-link flag come from
	/// the record's first chart series, and the format is applied only when the font reports one.
	/// </summary>
	internal static int MeasureLabelWidth(RenderContext renderContext, DataSeries series, bool horizontal, CellRecord5 record, Rectangle bounds)
	{
		if (series.GetAnchorMode() == AnchorMode.None)
		{
			return 0;
		}

		ValueKind kind = record.GetValueKind();
		LayoutContext context = series.GetContext();
		CellFont font = series.GetFont();
		ChartSeries chartSeries = record.GetSeries().GetItem(0);
		string numberFormat = chartSeries != null ? chartSeries.GetNumberFormat() : "";
		bool linkedToSource = chartSeries != null && chartSeries.IsLinkedToSource();
		bool useNumberFormat = false;
		if (font.HasNumberFormat() && chartSeries != null)
		{
			useNumberFormat = true;
		}

		string longest = "";
		for (int index = 0; index < series.Values.Count; index++)
		{
			double value = (double)series.Values[index];
			// Percent kinds divide by 100 and switch to a fixed format obtained from the lookup
			// call.
			if (kind == ValueKind.Percent || kind == ValueKind.PercentStacked)
			{
				value /= 100d;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
			}

			string text;
			// Each value is scaled by ten to the display unit's exponent before it is formatted.
			value *= Math.Pow(10d, (int)series.GetDisplayUnit().GetExponent());
			if (useNumberFormat)
			{
				text = NumberFormatter.Format(context.GetWorkbook(), value, numberFormat, linkedToSource);
			}
			else
			{
				text = ValueFormatter.Format(series, value);
			}

			// The longest label is chosen by character count, not by rendered width.
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}

		Size maxSize = new Size(bounds.Width, bounds.Height);
		Size textSize = TextMeasurer.MeasureText(series.GetContext().GetRenderer(), longest, font.GetSize(), font.GetStyle(), maxSize, TextAlignment2.Center, TextAlignment2.Center);
		float width;
		// A single value gives a width of zero. Adding 0.5 before the cast rounds non-negative
		// widths to the nearest integer.
		int gaps = series.Values.Count - 1;
		if (horizontal)
		{
			width = textSize.Width * gaps;
		}
		else
		{
			width = textSize.Height * gaps;
		}

		return (int)(width + 0.5);
	}

	/// <summary>
	/// The sign is stripped and then restored at the end. Values up to 1 are scaled up by a power
	/// of ten from GetDecimalPlaces, bounded, then scaled back down. Zero returns both bounds as 0.
	/// </summary>
	private static void NormalizeRange(double value, out double lower, out double upper)
	{
		bool positive = true;
		if (value < 0d)
		{
			positive = false;
		}

		value = Math.Abs(value);
		lower = 0d;
		upper = 0d;
		if (value > 1d)
		{
			ExtractNiceBounds(value, out lower, out upper);
		}
		else
		{
			if (value == 0d)
			{
				return;
			}

			int exponent = RoundingHelper.GetDecimalPlaces(value);
			double scaled = value * Math.Pow(10d, exponent);
			ExtractNiceBounds(scaled, out lower, out upper);
			lower = lower / Math.Pow(10d, exponent);
			upper = upper / Math.Pow(10d, exponent);
		}

		if (!positive)
		{
			lower = -lower;
			upper = -upper;
		}
	}

	/// <summary>
	/// Reads the first two significant digits from the culture-formatted text. A leading 1 rounds
	/// the second digit up to the next even number, with lower set to 2. A leading 5 or more bumps
	/// the first digit, with lower set to 10. Otherwise the second digit rounds up to 5 or bumps
	/// the first digit, with lower set to 5. For example, 37 gives 5 and 40, and 130 gives 20 and
	/// 140.
	/// </summary>
	private static void ExtractNiceBounds(double value, out double lower, out double upper)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		lower = 1d;
		upper = 1d;
		string text = value.ToString();
		string exponentPart = "";
		// When the text contains the marker from the lookup call, only the mantissa before 'E' is
		// examined. The exponent suffix is reattached to both results at the end.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) > 0)
		{
			string[] parts = text.Split(new char[] { 'E' });
			text = parts[0];
			exponentPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + parts[1];
		}

		int leading = int.Parse(text[0].ToString());
		int next = 0;
		if (text.Length > 1)
		{
			// When the second character is the decimal separator, the digit after it is used
			// instead.
			if (text[1] == separator)
			{
				next = int.Parse(text[2].ToString());
			}
			else
			{
				next = int.Parse(text[1].ToString());
			}
		}

		if (leading == 1)
		{
			int half = next / 2;
			half++;
			next = half * 2;
			lower = 2d;
		}
		else if (leading >= 5)
		{
			leading++;
			lower = 10d;
			next = 0;
		}
		else
		{
			if (next % 5 > 0)
			{
				leading++;
				next = 0;
			}
			else
			{
				next = 5;
			}
			lower = 5d;
		}

		int length = text.Length;
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}

		// The length is the count of integer digits, so 10 to the power of length minus 2 restores
		// the magnitude of the two-digit result.
		lower = lower * Math.Pow(10d, length - 2);
		upper = (leading * 10 + next) * Math.Pow(10d, length - 2);
		if (exponentPart != "")
		{
			lower = Convert.ToDouble(lower.ToString() + exponentPart);
			upper = Convert.ToDouble(upper.ToString() + exponentPart);
		}
	}
}
