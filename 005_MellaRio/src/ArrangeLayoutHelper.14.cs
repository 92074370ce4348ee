/*
 * Computes value-axis tick positions and the space their labels need during chart layout.
 * GenerateTicks refills a caller-supplied list by stepping from a bound, or out from zero, in
 * fixed increments. It then pads or trims the ends against the data range, leaving the list
 * highest value first. MeasureLabelExtent2 formats the axis's stored TickValues to size its
 * labels. NormalizeRange and ParseNiceFraction round a raw magnitude to a step and bound by
 * reading the digits of its text, so they depend on the current culture's decimal separator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ArrangeLayoutHelper
{
	/// <summary>
	/// Mode 1 walks down from maximum, mode 2 walks up from minimum and reverses, and any other
	/// mode walks up and then down from zero; every value is rounded to the step's exponent.
	/// </summary>
	private static void GenerateTicks(AxisRange axis, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMaximum, double dataMinimum, bool adjustMaximum, bool adjustMinimum, bool trimEnds)
	{
		LayoutContext context = axis.GetLayoutContext();
		// When set, the end-adjustment below may add or drop a tick even when the end tick is
		// zero.
		bool extendPastZero = ArrangeLayoutHelper.IsDelimiterToken(context.GetParentContext()) && axis.IsExtendable();
		bool trimExcess = ArrangeLayoutHelper.IsDelimiterToken(axis.GetLayoutContext());
		ticks.Clear();
		double value;
		int digits;
		if (mode == 1)
		{
			value = maximum;
			digits = MathHelper.GetExponent(step);
			// The extra conditions let the loop run one step past minimum, so the lowest tick can
			// reach below it.
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.Round(value, digits);
				// A fixed axis minimum replaces any tick below it, so the lowest entry never
				// passes the fixed bound.
				if (!axis.IsAutoMinimum() && value < axis.GetMinimum())
				{
					ticks.Add(axis.GetMinimum());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (adjustMinimum)
			{
				// Placeholder used only when the loop added no ticks.
				double lowest = 2.147483647E+09;
				if (ticks.Count > 0)
				{
					lowest = (double)ticks[ticks.Count - 1];
				}
				// If the end tick overshoots the data by more than a step, the tick is dropped
				// unless the data fills more than the 0.952… fraction of the shortened span.
				if (MathHelper.Subtract(dataMinimum, lowest) > step && (lowest != 0.0 || extendPastZero))
				{
					lowest += step;
					if ((dataMinimum - maximum) / (lowest - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (lowest - maximum) > 0.9523809523809523 && (lowest != 0.0 || extendPastZero))
				{
					value = MathHelper.Round(lowest - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			value = minimum;
			digits = MathHelper.GetExponent(step);
			// Example: minimum 0, maximum 100, step 20 gives 0…100; at 120 every condition fails,
			// so the loop stops.
			while (value <= maximum || value < maximum + step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.Round(value, digits);
				if (!axis.IsAutoMaximum() && value > axis.GetMaximum())
				{
					ticks.Add(axis.GetMaximum());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			// Example: with highest 100 and dataMaximum 97, the gap 3 is not above 20, and 97/100
			// exceeds the threshold, so 120 is appended.
			if (adjustMaximum)
			{
				double highest = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				if (MathHelper.Subtract(highest, dataMaximum) > step && (highest != 0.0 || extendPastZero))
				{
					highest -= step;
					if ((dataMaximum - minimum) / (highest - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (highest - minimum) > 0.9523809523809523 && (highest != 0.0 || extendPastZero))
				{
					value = MathHelper.Round(highest + step, digits);
					ticks.Add(value);
				}
			}
			// Reversing puts the list highest first, matching mode 1.
			ticks.Reverse();
		}
		else
		{
			value = 0.0;
			digits = MathHelper.GetExponent(step);
			while (value <= maximum || MathHelper.Subtract(value, maximum) < step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.Round(value, digits);
				if (!axis.IsAutoMaximum() && value > axis.GetMaximum())
				{
					ticks.Add(axis.GetMaximum());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			if (adjustMaximum)
			{
				double highest = -2.147483648E+09;
				if (ticks.Count > 0)
				{
					highest = (double)ticks[ticks.Count - 1];
				}
				// Unlike the bounded modes, this branch applies no zero check, and the ratios are
				// taken against the opposite data bound.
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
					value = MathHelper.Round(highest + step, digits);
					ticks.Add(value);
				}
			}
			ticks.Reverse();
			// The negative run is appended after the reversed positive run, so the whole list
			// stays highest first and zero appears once.
			value = 0.0 - step;
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.Round(value, digits);
				if (!axis.IsAutoMinimum() && value < axis.GetMinimum())
				{
					ticks.Add(axis.GetMinimum());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			if (adjustMinimum)
			{
				double lowest = 2.147483647E+09;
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
					value = MathHelper.Round(lowest - step, digits);
					ticks.Add(value);
				}
			}
		}
		// With fewer than two ticks there are no separate ends to trim.
		if (ticks.Count < 2)
		{
			return;
		}
		// Drops the top tick when it sits a full step or more above the data and is not zero,
		// keeping at least two ticks.
		if ((trimEnds || trimExcess) && (double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0.0 && adjustMaximum && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((trimEnds || trimExcess) && (double)ticks[ticks.Count - 1] <= MathHelper.Subtract(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0.0 && adjustMinimum && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// Returns an estimated total label length along the axis: the longest formatted tick label is
	/// measured, then multiplied by the tick count minus one.
	/// </summary>
	internal static int MeasureLabelExtent2(RenderContext renderContext, AxisRange axis, bool horizontal, ChartData chartData, Rectangle bounds)
	{
		if (axis.GetLabelAlignment() == AlignmentMode5.None)
		{
			return 0;
		}
		TokenKind tokenKind = chartData.GetTokenKind();
		DataRange2 labelStyle = axis.GetLabelStyle();
		DataPoint2 dataPoint = chartData.GetPoints().GetPoint(0);
		string formatCode = dataPoint != null ? dataPoint.GetFormatCode() : "";
		bool sourceLinked = dataPoint != null && dataPoint.IsSourceLinked();
		bool useFormat = false;
		if (labelStyle.HasNumberFormat() && dataPoint != null)
		{
			useFormat = true;
		}
		string longest = "";
		// The longest label is chosen by character count, not by measured width.
		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double value = Convert.ToDouble(axis.TickValues[index]);
			// For this token kind, values are divided by 100 and formatted with the looked-up
			// format code.
			if (ArrangeLayoutHelper.IsClosingToken(tokenKind))
			{
				value /= 100.0;
				formatCode = RecordTableEnumerator.GetString("", 3);
			}
			string text;
			// Applies the display unit's power of ten, so labels show the scaled value.
			value *= Math.Pow(10.0, (int)axis.GetDisplayUnit().GetExponent());
			if (useFormat)
			{
				text = FormatService.FormatValue(axis.GetLayoutContext().GetFormatSettings(), value, formatCode, sourceLinked);
			}
			else
			{
				text = Arithmetic.FormatNumber(axis, value);
			}
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size area = new Size(bounds.Width, bounds.Height);
		Size size = TextMeasurer.MeasureRotatedSizedText(axis.GetLayoutContext().GetRenderContext(), longest, labelStyle.GetRotation(), labelStyle.GetFont(), area, TextAlignment.Center, TextAlignment.Center);
		float extent;
		if (horizontal)
		{
			extent = size.Width * (axis.TickValues.Count - 1);
		}
		else
		{
			extent = size.Height * (axis.TickValues.Count - 1);
		}
		// Adds 0.5 before truncating, which rounds a positive extent to the nearest integer.
		return (int)(extent + 0.5);
	}

	/// <summary>
	/// Works on the magnitude and restores the sign at the end; a zero value yields zero for both
	/// outputs.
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
			ArrangeLayoutHelper.ParseNiceFraction(value, out step, out bound);
		}
		else if (value != 0.0)
		{
			// Values up to 1 are rescaled by a power of ten so ParseNiceFraction sees leading
			// digits, then the result is scaled back.
			int exponent = MathHelper.GetExponent(value);
			double scaled = value * Math.Pow(10.0, exponent);
			ArrangeLayoutHelper.ParseNiceFraction(scaled, out step, out bound);
			step = step / Math.Pow(10.0, exponent);
			bound = bound / Math.Pow(10.0, exponent);
		}
		else
		{
			return;
		}
		if (!positive)
		{
			step = -step;
			bound = -bound;
		}
	}

	/// <summary>
	/// Rounds up from the first two significant digits; step is the matching increment and bound
	/// the rounded value, both scaled by the digit count before the separator.
	/// </summary>
	private static void ParseNiceFraction(double value, out double step, out double bound)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		step = 1.0;
		bound = 1.0;
		string text = value.ToString();
		string exponent = "";
		// Exponent-form text is cut at 'E', and the exponent part is kept to be reapplied at the
		// end.
		if (text.IndexOf(RecordTableEnumerator.GetString("", 7)) > 0)
		{
			string[] parts = text.Split(new char[]
			{
				'E'
			});
			text = parts[0];
			exponent = RecordTableEnumerator.GetString("", 7) + parts[1];
		}
		int first = int.Parse(text[0].ToString());
		int second = 0;
		if (text.Length > 1)
		{
			if (text[1] == separator)
			{
				second = int.Parse(text[2].ToString());
			}
			else
			{
				second = int.Parse(text[1].ToString());
			}
		}
		// Example: 137 gives first 1 and second 3, so second becomes 4 with step 2; at length 3
		// this yields step 20 and bound 140.
		if (first == 1)
		{
			int half = second / 2;
			half++;
			second = half * 2;
			step = 2.0;
		}
		else if (first >= 5)
		{
			first++;
			step = 10.0;
			second = 0;
		}
		else
		{
			// Example: 37 has a second digit not divisible by 5, so it becomes 40 with step 5; a
			// second digit of 0 or 5 becomes 5.
			if (second % 5 > 0)
			{
				first++;
				second = 0;
			}
			else
			{
				second = 5;
			}
			step = 5.0;
		}
		// Example: "4.5" has its separator at index 1, so length is 1 and the scale is 0.1, giving
		// step 0.5 and bound 4.5.
		int length = text.Length;
		int separatorIndex = text.IndexOf(separator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		step = step * Math.Pow(10.0, length - 2);
		bound = (first * 10 + second) * Math.Pow(10.0, length - 2);
		// The saved exponent text is appended and reparsed to restore the original magnitude.
		if (exponent != "")
		{
			step = Convert.ToDouble(step.ToString() + exponent);
			bound = Convert.ToDouble(bound.ToString() + exponent);
		}
	}
}
