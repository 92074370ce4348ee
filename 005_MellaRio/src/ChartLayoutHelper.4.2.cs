/*
 * Computes the numeric tick values for a chart value axis and the space their labels need.
 * BuildTicks fills a caller-supplied list, ordered from highest to lowest value, by stepping from
 * a maximum, a minimum or zero, and then trims or extends the ends against the data range.
 * MeasureLabelWidth formats the axis's stored tick values, measures the longest label, and scales
 * it by the number of gaps between ticks. NormalizeRange and DecomposeScientific round a magnitude
 * up to a nearby value and return a matching step size.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ChartLayoutHelper
{
	/// <summary>
	/// Mode 1 steps down from maximum, mode 2 steps up from minimum, and any other mode steps
	/// outward from zero in both directions. The ticks list is cleared first, so any previous
	/// contents are lost.
	/// </summary>
	private static void BuildTicks(ChartAxis axis, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMaximum, double dataMinimum, bool trimHigh, bool trimLow, bool forceTrim)
	{
		DataSeriesSource source = axis.GetSource();
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			int digits = MathHelper.GetDecimalDigits(step);
			// The loop also runs for a value up to one step below minimum, so the lowest tick can
			// fall at or just past minimum.
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.RoundToDigits(value, digits);
				// With a fixed axis minimum, a value below it is clamped to that minimum, so the
				// same value may be added more than once.
				if (!axis.IsMinimumAuto() && value < axis.GetMinimum())
				{
					ticks.Add(axis.GetMinimum());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (trimLow)
			{
				// The largest int value, as a double, stands in for the last tick when the list is
				// empty.
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// If the lowest tick lies more than a step below the data minimum, it is dropped
				// only when the data would still fill most of the range without it. Otherwise, if
				// the data reaches close to that tick, one more tick is appended below.
				if (MathHelper.Subtract(dataMinimum, last) > step && last != 0.0)
				{
					last += step;
					if ((dataMinimum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (last - maximum) > 0.9523809523809523 && last != 0.0)
				{
					value = MathHelper.RoundToDigits(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathHelper.GetDecimalDigits(step);
			// This mirrors the mode 1 loop, allowing one value past maximum so that the top tick
			// reaches or passes it.
			while (value <= maximum || value < maximum + step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.RoundToDigits(value, digits);
				if (!axis.IsMaximumAuto() && value > axis.GetMaximum())
				{
					ticks.Add(axis.GetMaximum());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (trimHigh)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (MathHelper.Subtract(last, dataMaximum) > step && last != 0.0)
				{
					last -= step;
					if ((dataMaximum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
				{
					value = MathHelper.RoundToDigits(last + step, digits);
					ticks.Add(value);
				}
			}
			// Reversing keeps the output ordered from highest to lowest, as in mode 1.
			ticks.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathHelper.GetDecimalDigits(step);
			// First pass: zero and the positive ticks, collected in ascending order.
			while (value <= maximum || MathHelper.Subtract(value, maximum) < step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.RoundToDigits(value, digits);
				if (!axis.IsMaximumAuto() && value > axis.GetMaximum())
				{
					ticks.Add(axis.GetMaximum());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (trimHigh)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// Unlike modes 1 and 2, this check measures the data fraction against dataMinimum
				// rather than the passed bound.
				if (last - dataMaximum > step)
				{
					last -= step;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					value = MathHelper.RoundToDigits(last + step, digits);
					ticks.Add(value);
				}
			}
			// The positive half is reversed before the negative ticks are appended, so the whole
			// list reads from highest to lowest.
			ticks.Reverse();
			// Starting one step below zero keeps zero from being added twice.
			value = 0.0 - step;
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.RoundToDigits(value, digits);
				if (!axis.IsMinimumAuto() && value < axis.GetMinimum())
				{
					ticks.Add(axis.GetMinimum());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (trimLow)
			{
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMinimum - last > step)
				{
					last += step;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					value = MathHelper.RoundToDigits(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		// With fewer than two ticks, the final end trimming is skipped.
		if (ticks.Count < 2)
		{
			return;
		}
		// This drops the top tick when it sits a full step or more above the data maximum and is
		// not zero. The count check leaves at least two ticks.
		if ((forceTrim || IsDelimiterToken(source)) && (double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && trimHigh && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || IsDelimiterToken(source)) && (double)ticks[ticks.Count - 1] <= MathHelper.Subtract(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0.0 && trimLow && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// The result is the longest label's width or height, times the number of tick intervals,
	/// rounded to the nearest integer. It is 0 for Horizontal2 axes. It reads axis.TickValues, so
	/// ticks must already be built.
	/// </summary>
	internal static int MeasureLabelWidth(RenderContext2 context, ChartAxis axis, bool horizontal, ChartData data, Rectangle bounds)
	{
		if (axis.GetAxisKind() == AxisKind.Horizontal2)
		{
			return 0;
		}
		TokenKind kind = data.GetValueKind();
		DataSeriesSource source = axis.GetSource();
		AxisTextStyle textStyle = axis.GetTextStyle();
		DataPoint point = data.GetPoints().GetItem(0);
		string formatCode = point != null ? point.GetNumberFormat() : null;
		bool formatLinked = point != null && point.IsFormatLinked();
		bool useSourceFormat = false;
		// The source number format is used only when the axis text is linked to the source and a
		// first data point exists.
		if (textStyle.IsLinkedToSource() && point != null)
		{
			useSourceFormat = true;
		}
		string longest = "";
		for (int i = 0; i < axis.TickValues.Count; i++)
		{
			double value = (double)axis.TickValues[i];
			// Percent and fraction values are divided by 100 and given a fixed format code.
			if (kind == TokenKind.Percent || kind == TokenKind.Fraction)
			{
				value /= 100.0;
				formatCode = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 17);
			}
			// Display units scale the value by ten to the power of the unit's integer value.
			value *= Math.Pow(10.0, (int)axis.GetDisplayUnits().GetUnit());
			string text;
			if (useSourceFormat)
			{
				text = NumberFormatter.Format(source.GetWorkbook(), value, formatCode, formatLinked);
			}
			else
			{
				text = FormatHelper.FormatValue(axis, value);
			}
			// The longest label is chosen by character count, not by measured pixel width.
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size area = new Size(bounds.Width, bounds.Height);
		Size size = TextMeasurer.MeasureString(axis.GetSource().GetGraphics(), longest, textStyle.GetRotation(), textStyle.GetFont(), area, TextAnchor.Center, TextAnchor.Center);
		float extent = 0.0f;
		// This counts gaps, not ticks: for 6 ticks the extent is 5 label sizes.
		int count = axis.TickValues.Count - 1;
		if (horizontal)
		{
			extent = size.Width * count;
		}
		else
		{
			extent = size.Height * count;
		}
		return (int)(extent + 0.5);
	}

	/// <summary>
	/// The sign is stripped, the magnitude is rounded up, and the sign is restored on both outputs.
	/// Zero gives 0 for both step and bound.
	/// </summary>
	private static void NormalizeRange(double value, out double step, out double bound)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = Math.Abs(value);
		step = 0.0;
		bound = 0.0;
		if (value > 1.0)
		{
			DecomposeScientific(value, out step, out bound);
		}
		else
		{
			if (value == 0.0)
			{
				return;
			}
			// Values of at most 1 are scaled up by a power of ten, decomposed, and then scaled
			// back down by the same factor.
			int digits = MathHelper.GetDecimalDigits(value);
			double scaled = value * Math.Pow(10.0, (double)digits);
			DecomposeScientific(scaled, out step, out bound);
			step /= Math.Pow(10.0, (double)digits);
			bound /= Math.Pow(10.0, (double)digits);
		}
		if (!positive)
		{
			step = 0.0 - step;
			bound = 0.0 - bound;
		}
	}

	/// <summary>
	/// The value is rounded up from its first two digits. For example, 37 gives leading 3 and
	/// second 7; since 7 % 5 &gt; 0 this yields bound 40 and step 5. For 150, leading 1 makes
	/// second 6, giving bound 160 and step 20.
	/// </summary>
	private static void DecomposeScientific(double value, out double step, out double bound)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		step = 1.0;
		bound = 1.0;
		string text = value.ToString();
		string exponent = "";
		// For exponent notation, the mantissa is decomposed and the exponent suffix is reattached
		// to the results at the end.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 0)) > 0)
		{
			string[] parts = text.Split(new char[1] { 'E' });
			text = parts[0];
			exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 0) + parts[1];
		}
		int leading = int.Parse(text[0].ToString());
		int second = 0;
		if (text.Length > 1)
		{
			// When the second character is the decimal separator, the digit after it is used
			// instead.
			if (text[1] == separator)
			{
				second = int.Parse(text[2].ToString());
			}
			else
			{
				second = int.Parse(text[1].ToString());
			}
		}
		if (leading == 1)
		{
			int half = second / 2;
			half++;
			second = half * 2;
			step = 2.0;
		}
		else if (leading >= 5)
		{
			leading++;
			step = 10.0;
			second = 0;
		}
		else
		{
			if (second % 5 > 0)
			{
				leading++;
				second = 0;
			}
			else
			{
				second = 5;
			}
			step = 5.0;
		}
		int length = text.Length;
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		// The integer-part length fixes the power of ten, so "7.3" (length 1) scales by 10^-1.
		step *= Math.Pow(10.0, (double)(length - 2));
		bound = (double)(leading * 10 + second) * Math.Pow(10.0, (double)(length - 2));
		if (exponent != "")
		{
			step = Convert.ToDouble(step.ToString() + exponent);
			bound = Convert.ToDouble(bound.ToString() + exponent);
		}
	}
}
