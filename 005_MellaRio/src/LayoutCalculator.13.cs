/*
 * Builds numeric axis tick lists, measures axis labels, and rounds magnitudes to tidy values for
 * chart layout. BuildTickSequence steps from a start value by a fixed step, clamps ticks to axis
 * bounds, optionally adds or drops an edge tick against the data range, and leaves the list
 * ordered from highest to lowest. ComputeTextWidth formats each tick stored on the axis, keeps the
 * longest string, and scales its measured size by the number of gaps between ticks. SplitMantissa
 * and ExtractDigitParts round a magnitude up to a value built from its first two digits, with a
 * matching step, by reading its decimal string.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Utilities;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Layout;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Core.Spreadsheet.XmlParse.Parse;


internal partial class LayoutCalculator

{
	private static void BuildTickSequence(AxisScale axis, int mode, double step, double minimum, double maximum, ArrayList values, double dataMaximum, double dataMinimum, bool adjustTop, bool adjustBottom, bool trimEnds)
	{
		ChartData2 data = axis.oen();
		bool allowZeroEdge = hbn(data.__n6b51d431df5d7f141cbececc()) && axis.oej();
		bool trimByData = hbn(axis.oen());
		Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		// The caller's list is reused, so any earlier ticks are discarded before the new sequence
		// is built.
		values.Clear();
		// Mode 1 counts down from maximum, mode 2 counts up from minimum and is then reversed, and
		// any other mode grows outward from zero in both directions.
		if (mode == 1)
		{
			double current = maximum;
			int digits = MathUtil2.awko(step);
			while (current >= minimum || MathUtil2.awko(minimum, current) < step || (minimum == step && current > 0.0) || minimum == current)
			{
				current = MathUtil2.ScaleByExponent(current, digits);
				// When the lower bound is not flagged, ticks that step past it are replaced by the
				// bound itself, so repeated bound values can appear.
				if (!axis.__n670671cd97404156226e5079() && current < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					values.Add(current);
				}
				current -= step;
			}
			// Adds or removes one tick below the last: if the data fills more than the ratio
			// threshold of the span to that tick, another step is added; if a spare step lies
			// below the data, the last tick is dropped.
			if (adjustBottom)
			{
				// The int.MaxValue placeholder applies only when the loop produced no ticks.
				double last = 2147483647.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (MathUtil2.awko(dataMinimum, last) > step && (last != 0.0 || allowZeroEdge))
				{
					last += step;
					if ((dataMinimum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (last - maximum) > 0.9523809523809523 && (last != 0.0 || allowZeroEdge))
				{
					current = MathUtil2.ScaleByExponent(last - step, digits);
					values.Add(current);
				}
			}
		}
		else if (mode == 2)
		{
			double current = minimum;
			int digits = MathUtil2.awko(step);
			while (current <= maximum || current < maximum + step || (current == step && maximum > 0.0) || current == maximum)
			{
				current = MathUtil2.ScaleByExponent(current, digits);
				if (!axis.__n59e19706d51d39f66711c265() && current > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					values.Add(current);
				}
				current += step;
			}
			if (adjustTop)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (MathUtil2.awko(last, dataMaximum) > step && (last != 0.0 || allowZeroEdge))
				{
					last -= step;
					if ((dataMaximum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (last - minimum) > 0.9523809523809523 && (last != 0.0 || allowZeroEdge))
				{
					current = MathUtil2.ScaleByExponent(last + step, digits);
					values.Add(current);
				}
			}
			// Ticks were added in ascending order; reversing makes this mode's output run from
			// highest to lowest, like mode 1.
			values.Reverse();
		}
		else
		{
			// The positive half is built first from zero and reversed, then the negatives are
			// appended from -step downward. For min -3, max 7, step 5 the result reads 10, 5, 0,
			// -5 before edge adjustment.
			double current = 0.0;
			int digits = MathUtil2.awko(step);
			while (current <= maximum || MathUtil2.awko(current, maximum) < step || (current == step && maximum > 0.0) || current == maximum)
			{
				current = MathUtil2.ScaleByExponent(current, digits);
				if (!axis.__n59e19706d51d39f66711c265() && current > axis.__nb17ef6d19c7a5b1ee83b907c())
				{
					values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
				}
				else
				{
					values.Add(current);
				}
				current += step;
			}
			if (adjustTop)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				// Unlike modes 1 and 2, the ratio here is measured against the data range, not the
				// axis minimum.
				if (last - dataMaximum > step)
				{
					last -= step;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					current = MathUtil2.ScaleByExponent(last + step, digits);
					values.Add(current);
				}
			}
			values.Reverse();
			current = 0.0 - step;
			while (current >= minimum || MathUtil2.awko(minimum, current) < step || (minimum == step && current > 0.0) || minimum == current)
			{
				current = MathUtil2.ScaleByExponent(current, digits);
				if (!axis.__n670671cd97404156226e5079() && current < axis.__nf5ca38f748a1d6eaf726b8a4())
				{
					values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
				}
				else
				{
					values.Add(current);
				}
				current -= step;
			}
			if (adjustBottom)
			{
				double last = 2147483647.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (dataMinimum - last > step)
				{
					last += step;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					current = MathUtil2.ScaleByExponent(last - step, digits);
					values.Add(current);
				}
			}
		}
		// With fewer than two ticks there is no interior to protect, so the edge trimming is
		// skipped.
		if (values.Count < 2)
		{
			return;
		}
		// The top tick is dropped only if it is a full step beyond the data maximum, non-zero, and
		// at least three ticks remain, so the axis still keeps two.
		if ((trimEnds || trimByData) && (double)values[0] >= dataMaximum + step && (double)values[0] != 0.0 && adjustTop && values.Count >= 3)
		{
			values.RemoveAt(0);
		}
		if ((trimEnds || trimByData) && (double)values[values.Count - 1] <= MathUtil2.awko(dataMinimum, step) && (double)values[values.Count - 1] != 0.0 && adjustBottom && values.Count >= 3)
		{
			values.RemoveAt(values.Count - 1);
		}
	}

	/// <summary>
	/// Returns the space needed to lay out all labels along one direction, or 0 when the axis
	/// layout mode is None.
	/// </summary>
	internal static int ComputeTextWidth(RenderContext3 context, AxisScale axis, bool useWidth, ChartSeries2 series, Rectangle bounds)
	{
		if (axis.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
		{
			TokenKind3 tokenKind = series.__n4a44dc15364204a80fe80e90();
			TextStyle textStyle = axis.oet();
			DataPoint dataPoint = series.mbw().obx(0);
			string value = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : "";
			bool value2 = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
			bool flag = false;
			if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
			{
				flag = true;
			}
			string text = "";
			int num = 0;
			while (num < axis.odt.Count)
			{
				double value3 = Convert.ToDouble(axis.odt[num]);
				// For these token kinds the stored value is divided by 100 before formatting.
				if (IsKeywordToken(tokenKind))
				{
					value3 /= 100.0;
					value = RecordTableEnumerator.b("", 12);
				}
				// Shifts each value by a power of ten taken from the axis before it is formatted.
				value3 *= Math.Pow(10.0, (int)axis.oei().__n6b86b273ff34fce19d6b804e());
				string text2 = flag ? TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), value3, value, value2) : LabelLayout.FormatCellValue(axis, value3);
				// The longest label by character count is measured, not the widest one in pixels.
				if (text2.Length > text.Length)
				{
					text = text2;
				}
				num++;
			}
			Size size = new Size(bounds.Width, bounds.Height);
			Size measured = TextMeasurer.MeasureText(axis.oen().__n5feceb66ffc86f38d952786c(), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), size, TextAlignment.ItemAlignment_15, TextAlignment.ItemAlignment_15);
			float num2;
			// The measured size is multiplied by the count minus one; for 5 ticks and a 30-pixel
			// label that gives 120, rounded to the nearest integer.
			if (useWidth)
			{
				num2 = measured.Width * (axis.odt.Count - 1);
			}
			else
			{
				num2 = measured.Height * (axis.odt.Count - 1);
			}
			return (int)(num2 + 0.5);
		}
		return 0;
	}

	/// <summary>
	/// Sign is stripped, the magnitude is processed, and the sign is restored on both outputs; zero
	/// returns 0 for each.
	/// </summary>
	private static void SplitMantissa(double value, out double step, out double rounded)
	{
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = Math.Abs(value);
		step = 0.0;
		rounded = 0.0;
		if (value > 1.0)
		{
			ExtractDigitParts(value, out step, out rounded);
		}
		else if (value != 0.0)
		{
			int num = MathUtil2.awko(value);
			double num2 = value * Math.Pow(10.0, (double)num);
			ExtractDigitParts(num2, out step, out rounded);
			step /= Math.Pow(10.0, (double)num);
			rounded /= Math.Pow(10.0, (double)num);
		}
		else
		{
			return;
		}
		if (!flag)
		{
			step = -step;
			rounded = -rounded;
		}
	}

	/// <summary>
	/// Works on the culture-formatted string, so the separator must match the current culture for
	/// the second digit to be found.
	/// </summary>
	private static void ExtractDigitParts(double number, out double step, out double rounded)
	{
		char value = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		number = Math.Abs(number);
		step = 1.0;
		rounded = 1.0;
		string text = number.ToString();
		string text2 = "";
		// In exponent notation only the mantissa is processed, and the exponent suffix is appended
		// again when the results are parsed.
		if (text.IndexOf("E") > 0)
		{
			string[] array = text.Split('E');
			text = array[0];
			text2 = 'E'.ToString() + array[1];
		}
		int num = int.Parse(text[0].ToString());
		int num2 = 0;
		if (text.Length > 1)
		{
			if (text[1] == value)
			{
				num2 = int.Parse(text[2].ToString());
			}
			else
			{
				num2 = int.Parse(text[1].ToString());
			}
		}
		// A leading 1 rounds the second digit up to the next even number with step 2: for 13, 3
		// becomes 4, giving 14 and step 2.
		if (num == 1)
		{
			num2 = num2 / 2 + 1;
			num2 *= 2;
			step = 2.0;
		}
		else if (num >= 5)
		{
			num++;
			step = 10.0;
			num2 = 0;
		}
		else
		{
			// For leading 2 to 4, a second digit of 0 or 5 becomes 5 and any other bumps the
			// leading digit: 200 gives 250 and 230 gives 300, both with step 50.
			if (num2 % 5 <= 0)
			{
				num2 = 5;
			}
			else
			{
				num++;
				num2 = 0;
			}
			step = 5.0;
		}
		// The integer-part length sets the power of ten, so the two kept digits are scaled back to
		// the original magnitude.
		int integerLength = text.Length;
		int separatorIndex = text.IndexOf(value, 0);
		if (separatorIndex > 0)
		{
			integerLength = separatorIndex;
		}
		step = step * Math.Pow(10.0, (double)(integerLength - 2));
		rounded = (num * 10 + num2) * Math.Pow(10.0, (double)(integerLength - 2));
		if (text2 != "")
		{
			step = Convert.ToDouble(step.ToString() + text2);
			rounded = Convert.ToDouble(rounded.ToString() + text2);
		}
	}
}
