/*
 * Builds tick lists and label sizes for a chart value axis. LayoutAxisTicks fills a list passed in
 * by the caller, highest tick first, walking by a fixed step in one of three modes and clamping
 * values to series limits. It then adds or drops end ticks depending on how much of the tick span
 * the data fills. MeasureLabelExtent2 formats each value in series.ozh, measures the longest
 * string and multiplies its size by the number of gaps. NormalizeToDecimalRange and
 * ComputeNiceBounds round a magnitude up to a value built from its two leading digits, keeping its
 * sign and decimal scale.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial class AxisTickCalculator
{
	/// <summary>
	/// ticks is cleared and refilled, and on return its first entry is the highest tick. Mode 1
	/// counts down from maximum, mode 2 counts up from minimum, and any other mode counts outward
	/// from zero in both directions.
	/// </summary>
	private static void LayoutAxisTicks(ChartSeries2 series, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMaximum, double dataMinimum, bool adjustMaximum, bool adjustMinimum, bool forceTrim)
	{
		ChartModel4 chart = series.pab();
		// In modes 1 and 2, an end tick at zero is adjusted only when crossZero is true.
		bool crossZero = IsSpecialPair(chart.__n6b51d431df5d7f141cbececc()) && series.ozx();
		bool trimEnds = IsNumberStart(series.pab());
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			int digits = MathHelper.ayjs(step);
			while (value >= minimum || MathHelper.ayjs(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.ayjm(value, digits);
				// When the series flag is off, any value under the series lower limit is replaced
				// by that limit.
				if (!series.__n670671cd97404156226e5079() && value < series.__nf5ca38f748a1d6eaf726b8a4())
				{
					ticks.Add(series.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (adjustMinimum)
			{
				// This sentinel is used only when the loop added no tick.
				double lowest = 2147483647.0;
				if (ticks.Count > 0)
				{
					lowest = (double)ticks[ticks.Count - 1];
				}
				// If the test above passes, the tick is moved up one step as a trial. If the data
				// then fills at most 20/21 of the span from maximum to that tick, the bottom tick
				// is dropped.
				if (MathHelper.ayjs(dataMinimum, lowest) > step && (lowest != 0.0 || crossZero))
				{
					lowest += step;
					if ((dataMinimum - maximum) / (lowest - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (lowest - maximum) > 0.9523809523809523 && (lowest != 0.0 || crossZero))
				{
					ticks.Add(MathHelper.ayjm(lowest - step, digits));
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathHelper.ayjs(step);
			// value < maximum + step lets one tick at or above maximum in. For example, minimum 0,
			// maximum 90 and step 20 give 0, 20, 40, 60, 80 and 100.
			while (value <= maximum || value < maximum + step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.ayjm(value, digits);
				if (!series.__n59e19706d51d39f66711c265() && value > series.__nb17ef6d19c7a5b1ee83b907c())
				{
					ticks.Add(series.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (adjustMaximum)
			{
				double highest = -2147483648.0;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				if (MathHelper.ayjs(highest, dataMaximum) > step && (highest != 0.0 || crossZero))
				{
					highest -= step;
					if ((dataMaximum - minimum) / (highest - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (highest - minimum) > 0.9523809523809523 && (highest != 0.0 || crossZero))
				{
					ticks.Add(MathHelper.ayjm(highest + step, digits));
				}
			}
			// Reversing puts mode 2 in the same highest-first order as mode 1.
			ticks.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathHelper.ayjs(step);
			while (value <= maximum || MathHelper.ayjs(value, maximum) < step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.ayjm(value, digits);
				if (!series.__n59e19706d51d39f66711c265() && value > series.__nb17ef6d19c7a5b1ee83b907c())
				{
					ticks.Add(series.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (adjustMaximum)
			{
				double highest = -2147483648.0;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				// This mode measures the ratio from the data extremes rather than the axis limits,
				// and has no zero guard.
				if (highest - dataMaximum > step)
				{
					highest -= step;
					if ((dataMaximum - dataMinimum) / (highest - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (highest - dataMinimum) > 0.9523809523809523)
				{
					ticks.Add(MathHelper.ayjm(highest + step, digits));
				}
			}
			ticks.Reverse();
			// The negative half starts one step below zero, so zero is not listed twice. It is
			// appended after the reversed positive half, so the whole list stays highest first.
			value = 0.0 - step;
			while (value >= minimum || MathHelper.ayjs(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.ayjm(value, digits);
				if (!series.__n670671cd97404156226e5079() && value < series.__nf5ca38f748a1d6eaf726b8a4())
				{
					ticks.Add(series.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (adjustMinimum)
			{
				double lowest = 2147483647.0;
				if (ticks.Count > 0)
				{
					lowest = (double)ticks[ticks.Count - 1];
				}
				if (dataMinimum - lowest > step)
				{
					lowest += step;
					if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (lowest - dataMaximum) > 0.9523809523809523)
				{
					ticks.Add(MathHelper.ayjm(lowest - step, digits));
				}
			}
		}
		// With fewer than two ticks no end trimming is done.
		if (ticks.Count < 2)
		{
			return;
		}
		// The top tick is dropped when it lies a full step or more above the data maximum and is
		// not zero. The count check leaves at least two ticks. Example: data maximum 75, step 20,
		// top tick 100; 100 >= 95, so it goes.
		if ((forceTrim || trimEnds) && (double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && adjustMaximum && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || trimEnds) && (double)ticks[ticks.Count - 1] <= MathHelper.ayjs(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0.0 && adjustMinimum && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// Returns the pixel length the value labels need along the axis, or 0 when the series shows no
	/// labels.
	/// </summary>
	internal static int MeasureLabelExtent2(RenderContext2 context, ChartSeries2 series, bool vertical, ChartModel3 model, Rectangle bounds)
	{
		if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
		{
			return 0;
		}
		TokenKind kind = model.__n4a44dc15364204a80fe80e90();
		TextStyle style = series.pah();
		// The format and flag come from the model's first data point. With no point, the format is
		// empty and the formatter path is never taken.
		DataPoint3 point = model.mvy().oxl(0);
		string format = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool flag = point != null && point.__n4ec9599fc203d176a301536c();
		bool useFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useFormat = true;
		}
		string longest = "";
		for (int i = 0; i < series.ozh.Count; i++)
		{
			double value = Convert.ToDouble(series.ozh[i]);
			// For this token kind, values are divided by 100 and formatted without the point's
			// format string.
			if (IsClosingToken(kind))
			{
				value /= 100.0;
				format = "";
			}
			string text = "";
			value *= Math.Pow(10.0, (int)series.ozw().__n6b86b273ff34fce19d6b804e());
			if (useFormat)
			{
				text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), value, format, flag);
			}
			else
			{
				text = ChartRenderer4.FormatCellValue(series, value);
			}
			// The longest label is chosen by character count, not measured width, and the first
			// one wins a tie.
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size size = TextMeasurer.msy(series.pab().__n5feceb66ffc86f38d952786c(), longest, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), new Size(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
		float extent = 0f;
		if (vertical)
		{
			// Example: five values with a label width of 30 give 30 * 4 = 120.
			extent = size.Width * (series.ozh.Count - 1);
		}
		else
		{
			extent = size.Height * (series.ozh.Count - 1);
		}
		// Adding 0.5 before truncation rounds a non-negative extent to the nearest pixel.
		return (int)(extent + 0.5);
	}

	private static void NormalizeToDecimalRange(double value, out double lower, out double upper)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		lower = 0.0;
		upper = 0.0;
		if (value > 1.0)
		{
			ComputeNiceBounds(value, out lower, out upper);
		}
		else
		{
			// Zero yields bounds (0, 0).
			if (value == 0.0)
			{
				return;
			}
			int digits = MathHelper.ayjs(value);
			// Magnitudes of 1 or less are scaled by 10^digits before bounding, then divided back,
			// so the results keep the original scale.
			double scaled = value * Math.Pow(10.0, digits);
			ComputeNiceBounds(scaled, out lower, out upper);
			lower /= Math.Pow(10.0, digits);
			upper /= Math.Pow(10.0, digits);
		}
		if (!positive)
		{
			lower = -lower;
			upper = -upper;
		}
	}

	private static void ComputeNiceBounds(double value, out double lower, out double upper)
	{
		// The current culture's separator matches what value.ToString() writes, so text[1] ==
		// separator detects a single integer digit.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		lower = 1.0;
		upper = 1.0;
		string text = value.ToString();
		string exponent = "";
		// For scientific notation, only the mantissa is parsed and the exponent is appended again
		// at the end.
		if (text.IndexOf('E') > 0)
		{
			string[] parts = text.Split('E');
			text = parts[0];
			exponent = "E" + parts[1];
		}
		int firstDigit = int.Parse(text[0].ToString());
		int secondDigit = 0;
		if (text.Length > 1)
		{
			if (text[1] == separator)
			{
				secondDigit = int.Parse(text[2].ToString());
			}
			else
			{
				secondDigit = int.Parse(text[1].ToString());
			}
		}
		// Leading 1: the second digit rounds up to the next even digit and the second output is 2.
		// Example: 1234.5 gives 14, so the results are 1400 and 200.
		if (firstDigit == 1)
		{
			int half = secondDigit / 2;
			half++;
			secondDigit = half * 2;
			lower = 2.0;
		}
		else if (firstDigit >= 5)
		{
			firstDigit++;
			lower = 10.0;
			secondDigit = 0;
		}
		else
		{
			// Leading 2 to 4 rounds up to the next multiple of 5: 32 becomes 40, while 30 and 35
			// become 35.
			if (secondDigit % 5 > 0)
			{
				firstDigit++;
				secondDigit = 0;
			}
			else
			{
				secondDigit = 5;
			}
			lower = 5.0;
		}
		// length is the integer digit count and sets the power of ten. For example, 345 gives 400
		// and 50, and 7 gives 8 and 1.
		int length = text.Length;
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		lower *= Math.Pow(10.0, length - 2);
		upper = (double)(firstDigit * 10 + secondDigit) * Math.Pow(10.0, length - 2);
		if (exponent != "")
		{
			// Example: 1.5E+20 has mantissa 1.5 and length 1, so the upper value becomes 1.6 and
			// then 1.6E+20.
			lower = Convert.ToDouble(lower.ToString() + exponent);
			upper = Convert.ToDouble(upper.ToString() + exponent);
		}
	}
}
