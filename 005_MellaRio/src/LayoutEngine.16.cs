/*
 * Builds numeric axis ticks and sizes their labels. BuildAxisTicks clears the caller's list and
 * fills it by stepping between the bounds in one of three modes, leaving it in descending order.
 * It then trims or extends the outer ticks against the data range and clamps to the canvas's fixed
 * minimum or maximum when those are not automatic. ComputeRowHeight formats the canvas's stored
 * tick values and scales the longest label by the gap count. DecomposeMantissa and
 * ExtractMantissaBounds round a magnitude up to a leading two-digit value and return a companion
 * lower value at the same scale.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Mode 1 walks down from maximum. Mode 2 walks up from minimum, then reverses. Any other mode
	/// walks up from zero, reverses, then appends values below zero, so every mode ends largest
	/// first.
	/// </summary>
	private static void BuildAxisTicks(Canvas2 canvas, int mode, double step, double minimum, double maximum, ArrayList ticks, double dataMinimum, double dataMaximum, bool trimStart, bool trimEnd, bool forceTrim)
	{
		PlotArea2 plotArea = canvas.GetPlotArea();
		IsNumericStart(canvas.GetPlotArea());
		Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		ticks.Clear();
		if (mode == 1)
		{
			double value = maximum;
			int digits = MathHelper.GetDecimalPlaces(step);
			// The extra tests let the walk go past minimum instead of stopping at the first value
			// below it.
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				// Rounding to the step's decimal places removes drift that builds up from repeated
				// subtraction.
				value = MathHelper.Round(value, digits);
				// With a fixed minimum, a value below it is replaced by that minimum rather than
				// skipped.
				if (canvas.IsMinimumAuto() || !(value < canvas.GetMinimum()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(canvas.GetMinimum());
				}
				value -= step;
			}
			if (trimEnd)
			{
				// This sentinel is only read when the loop added nothing.
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// If the data extends more than one step past the last tick, the ratio test may
				// drop that tick; otherwise a ratio above the threshold appends one more tick a
				// step beyond.
				if (MathHelper.Subtract(dataMaximum, last) > step && last != 0.0)
				{
					last += step;
					if ((dataMaximum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - maximum) / (last - maximum) > 0.9523809523809523 && last != 0.0)
				{
					value = MathHelper.Round(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		else if (mode == 2)
		{
			double value = minimum;
			int digits = MathHelper.GetDecimalPlaces(step);
			// For minimum 0, maximum 10 and step 4, this yields 0, 4, 8 and 12 (12 < 14), stops at
			// 16, and is reversed below to 12, 8, 4, 0.
			while (value <= maximum || value < maximum + step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.Round(value, digits);
				if (canvas.IsMaximumAuto() || !(value > canvas.GetMaximum()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(canvas.GetMaximum());
				}
				value += step;
			}
			if (trimStart)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (MathHelper.Subtract(last, dataMinimum) > step && last != 0.0)
				{
					last -= step;
					if ((dataMinimum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - minimum) / (last - minimum) > 0.9523809523809523 && last != 0.0)
				{
					value = MathHelper.Round(last + step, digits);
					ticks.Add(value);
				}
			}
			// Reversing puts this mode in the same descending order as mode 1.
			ticks.Reverse();
		}
		else
		{
			double value = 0.0;
			int digits = MathHelper.GetDecimalPlaces(step);
			while (value <= maximum || MathHelper.Subtract(value, maximum) < step || (value == step && maximum > 0.0) || value == maximum)
			{
				value = MathHelper.Round(value, digits);
				if (canvas.IsMaximumAuto() || !(value > canvas.GetMaximum()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(canvas.GetMaximum());
				}
				value += step;
			}
			if (trimStart)
			{
				double last = -2147483648.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				// This mode compares against the data range on both sides, unlike the bounds used
				// in modes 1 and 2.
				if (last - dataMinimum > step)
				{
					last -= step;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					value = MathHelper.Round(last + step, digits);
					ticks.Add(value);
				}
			}
			ticks.Reverse();
			// The negative run starts one step below zero, so zero is not added twice.
			value = 0.0 - step;
			while (value >= minimum || MathHelper.Subtract(minimum, value) < step || (minimum == step && value > 0.0) || minimum == value)
			{
				value = MathHelper.Round(value, digits);
				if (canvas.IsMinimumAuto() || !(value < canvas.GetMinimum()))
				{
					ticks.Add(value);
				}
				else
				{
					ticks.Add(canvas.GetMinimum());
				}
				value -= step;
			}
			if (trimEnd)
			{
				double last = 2147483647.0;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (dataMaximum - last > step)
				{
					last += step;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					value = MathHelper.Round(last - step, digits);
					ticks.Add(value);
				}
			}
		}
		// With fewer than two ticks there is no pair of ends to trim.
		if (ticks.Count < 2)
		{
			return;
		}
		// Requiring three ticks keeps at least two after a removal, and a zero tick is never
		// removed.
		if ((forceTrim || IsNumericStart(plotArea)) && (double)ticks[0] >= dataMinimum + step && (double)ticks[0] != 0.0 && trimStart && ticks.Count >= 3)
		{
			ticks.RemoveAt(0);
		}
		if ((forceTrim || IsNumericStart(plotArea)) && (double)ticks[ticks.Count - 1] <= MathHelper.Subtract(dataMaximum, step) && (double)ticks[ticks.Count - 1] != 0.0 && trimEnd && ticks.Count >= 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}

	/// <summary>
	/// Returns 0 for a hidden layout. Only the first data point supplies the number format and the
	/// source-link flag.
	/// </summary>
	internal static int ComputeRowHeight(RenderContext context, Canvas2 canvas, bool horizontal, Series2 series, Rectangle bounds)
	{
		if (canvas.GetLayoutMode() == LayoutMode2.Hidden)
		{
			return 0;
		}
		TokenKind kind = series.GetKind();
		PlotArea2 plotArea = canvas.GetPlotArea();
		LabelStyle labelStyle = canvas.GetLabelStyle();
		DataPoint2 dataPoint = series.GetDataPoints().GetItem(0);
		string numberFormat = dataPoint != null ? dataPoint.GetNumberFormat() : "";
		bool sourceLinked = dataPoint != null && dataPoint.IsSourceLinked();
		bool useNumberFormat = false;
		if (labelStyle.HasNumberFormat() && dataPoint != null)
		{
			useNumberFormat = true;
		}
		string longest = "";
		for (int index = 0; index < canvas.TickValues.Count; index++)
		{
			double value = (double)canvas.TickValues[index];
			// Percent-stacked charts divide by 100 and replace the number format.
			if (kind == TokenKind.PercentStacked || kind == TokenKind.PercentStacked3D)
			{
				value /= 100.0;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("花醳", 3);
			}
			string text;
			// Each tick is scaled by ten to the display-unit power before formatting.
			value *= Math.Pow(10.0, (int)canvas.GetAxisSettings().GetDisplayUnitPower());
			if (useNumberFormat)
			{
				text = TextFormatter2.FormatValue(plotArea.GetWorkbook(), value, numberFormat, sourceLinked);
			}
			else
			{
				text = LabelLayout.FormatCellValue(canvas, value);
			}
			// The longest label is chosen by character count, not by measured width.
			if (text.Length > longest.Length)
			{
				longest = text;
			}
		}
		Size available = new Size(bounds.Width, bounds.Height);
		Size textSize = TextLayoutHelper.MeasureTextSize2(canvas.GetPlotArea().GetRenderContext(), longest, labelStyle.GetRotation(), labelStyle.GetFont(), available, TextAlignment.Center, TextAlignment.Center);
		float total;
		int gaps = canvas.TickValues.Count - 1;
		if (horizontal)
		{
			total = textSize.Width * gaps;
		}
		else
		{
			total = textSize.Height * gaps;
		}
		// For 5 ticks and a label 30 pixels wide, the 4 gaps give 120, rounded half up.
		return (int)(total + 0.5);
	}

	/// <summary>
	/// The sign is removed and restored at the end. Zero returns 0 for both values. Values up to 1
	/// are scaled to whole numbers by their decimal places, bounded, then scaled back.
	/// </summary>
	private static void DecomposeMantissa(double value, out double lower, out double upper)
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
			ExtractMantissaBounds(value, out lower, out upper);
		}
		else
		{
			if (value == 0.0)
			{
				return;
			}
			int digits = MathHelper.GetDecimalPlaces(value);
			double scaled = value * Math.Pow(10.0, digits);
			ExtractMantissaBounds(scaled, out lower, out upper);
			lower = lower / Math.Pow(10.0, digits);
			upper = upper / Math.Pow(10.0, digits);
		}
		if (!positive)
		{
			lower = -lower;
			upper = -upper;
		}
	}

	/// <summary>
	/// Reads the first two significant digits from the value's text. For 37: 7 % 5 &gt; 0 bumps to
	/// 40, lower 5. For 150: second digit 5 becomes (5/2+1)*2 = 6, giving 160, lower 20. For 720:
	/// the leading 7 bumps to 800, lower 100.
	/// </summary>
	private static void ExtractMantissaBounds(double value, out double lower, out double upper)
	{
		char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		lower = 1.0;
		upper = 1.0;
		string text = value.ToString();
		string exponent = "";
		// When the value's text contains this marker, it is split at 'E' and the exponent suffix
		// is kept to reapply later.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("﮽", 15)) > 0)
		{
			string[] parts = text.Split(new char[] { 'E' });
			text = parts[0];
			exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("﮽", 15) + parts[1];
		}
		int firstDigit = int.Parse(text[0].ToString());
		int secondDigit = 0;
		if (text.Length > 1)
		{
			if (text[1] == decimalSeparator)
			{
				// This skips the separator, so "1.5" reads 5 as the second digit.
				secondDigit = int.Parse(text[2].ToString());
			}
			else
			{
				secondDigit = int.Parse(text[1].ToString());
			}
		}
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
		int length = text.Length;
		// The length counts only integer digits, which sets the power of ten for both results.
		int separatorIndex = text.IndexOf(decimalSeparator, 0);
		if (separatorIndex > 0)
		{
			length = separatorIndex;
		}
		lower = lower * Math.Pow(10.0, length - 2);
		upper = (firstDigit * 10 + secondDigit) * Math.Pow(10.0, length - 2);
		if (exponent != "")
		{
			// Appending the saved exponent and re-parsing restores the original magnitude.
			lower = Convert.ToDouble(lower.ToString() + exponent);
			upper = Convert.ToDouble(upper.ToString() + exponent);
		}
	}
}
